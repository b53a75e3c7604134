/*
 * Response whose body lists the product types.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.quavalia.vroom
{
	public class ProductTypeResponseModel : ResponseModel
	{
		public List<ProductTypeItemModel> body;

		public ProductTypeResponseModel()
		{
			
		}
	}
}
