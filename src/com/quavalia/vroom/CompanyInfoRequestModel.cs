/*
 * Empty request model for fetching company information; it adds nothing to its base.
 */
namespace com.quavalia.vroom
{
    // 获取公司信息请求模型.
    public class CompanyInfoRequestModel : RequestModel
    {
        public CompanyInfoRequestModel()
            : base()
        {
        }
    }
}
