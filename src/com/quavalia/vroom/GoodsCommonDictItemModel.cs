/*
 * Groups the product items that belong under one product class name.
 */
using System.Collections.Generic;
using LitJson;

namespace com.quavalia.vroom
{
    // 商品分类下品牌项字典模型.
    public class GoodsCommonDictItemModel : ItemModel
    {
        public string goods_class;
        public List<GoodsCommonItemModel> goods_list;
    }
}
