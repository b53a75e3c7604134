/*
 * Response whose body lists paving category groups, one per product type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.quavalia.vroom
{
	public class PavingCategoryResponseModel : ResponseModel
	{
		public List<PavingCategoryDictItemModel> body;

		public PavingCategoryResponseModel()
		{
			
		}
	}
}
