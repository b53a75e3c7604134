/*
 * Groups the paving types that belong to one paving category.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.quavalia.vroom
{
	//铺装类型字典
	public class PavingTypeDictItemModel : ItemModel
	{
		public string paving_category_id;
		public List<PavingTypeItemModel> type_list;
	}
}
