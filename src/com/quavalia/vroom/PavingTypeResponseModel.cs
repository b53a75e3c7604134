/*
 * Response whose body lists paving type groups, one per paving category.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.quavalia.vroom
{
	public class PavingTypeResponseModel : ResponseModel
	{
		public List<PavingTypeDictItemModel> body;

		public PavingTypeResponseModel()
		{
			
		}
	}
}
