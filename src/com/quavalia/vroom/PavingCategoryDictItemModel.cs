/*
 * Groups the paving categories listed for one product type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.quavalia.vroom
{
	//铺装门类字典
	public class PavingCategoryDictItemModel : ItemModel
	{
		public string product_type_id;
		public List<PavingCategoryItemModel> category_list;
	}
}
