/*
 * Response for the product list; each body entry groups products by class.
 */
using System.Collections.Generic;
using LitJson;

namespace com.quavalia.vroom
{
    // 获取商品信息列表响应模型.
    public class GoodsCommonResponseModel : ResponseModel
    {
        public List<GoodsCommonDictItemModel> body;
    }
}
