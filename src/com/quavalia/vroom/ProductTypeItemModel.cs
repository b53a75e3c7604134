/*
 * One product type: its code, id, name and paving area, all as strings.
 */
using UnityEngine;

namespace com.quavalia.vroom
{
	public class ProductTypeItemModel : ItemModel
	{
		public string code;
		public string id;
		public string name;
		public string paving_area;
	}
}
