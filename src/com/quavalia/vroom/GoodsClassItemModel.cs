/*
 * LitJson fills this from the category reply; stc_children holds the same type, so categories form
 * a tree.
 */
using System.Collections.Generic;

namespace com.quavalia.vroom
{
    // 商品分类项模型.
    public class GoodsClassItemModel : ItemModel
    {
        public string stc_id;
        public string stc_name;
        public string stc_parent_id;
        public string stc_sort;
        public List<GoodsClassItemModel> stc_children;
    }
}
