/*
 * Response for the product class request; body holds the returned class items.
 */
using System.Collections.Generic;
using LitJson;

namespace com.quavalia.vroom
{
    // 获取商品分类响应模型.
    public class GoodsClassResponseModel : ResponseModel
    {
        public List<GoodsClassItemModel> body;
    }
}
