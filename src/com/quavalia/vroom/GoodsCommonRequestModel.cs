/*
 * Request model for the product list of one company; its only parameter is the company id taken
 * from the CompanyInfo.
 */
using System.Collections.Generic;
using LitJson;

namespace com.quavalia.vroom
{
    // 获取商品信息列表请求模型.
    public class GoodsCommonRequestModel : RequestModel
    {
        public string company_id;

        public GoodsCommonRequestModel(CompanyInfo companyInfo)
            : base()
        {
            // companyInfo must not be null, because its company_id is read here.
            this.company_id = companyInfo.company_id;
        }

        public override List<KeyValuePair<string, string>> GetParams()
        {
            var parameters = new List<KeyValuePair<string, string>>();
            parameters.Add(new KeyValuePair<string, string>("company_id", this.company_id));

            return parameters;
        }
    }
}
