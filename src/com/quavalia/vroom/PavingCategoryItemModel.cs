/*
 * One paving category under a product type; every field, order included, is a string.
 */
using UnityEngine;

namespace com.quavalia.vroom
{
	//铺装各大类：门类
	public class PavingCategoryItemModel : ItemModel
	{
		public string product_type_id;
		public string paving_category_id;
		public string categoy_name;
		public string order;
	}
}
