/*
 * Request for product types; it adds no fields of its own.
 */
using UnityEngine;

namespace com.quavalia.vroom
{
	public class ProductTypeRequestModel : RequestModel
	{
		public ProductTypeRequestModel() : base() {
            
        }
	}
}
