/*
 * Empty request model for fetching official information; it adds nothing to its base.
 */
namespace com.quavalia.vroom
{
    // 获取官方信息请求模型.
    public class OfficialInfoRequestModel : RequestModel
    {
        public OfficialInfoRequestModel()
            : base()
        { }
    }
}
