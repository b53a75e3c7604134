/*
 * Response for the resource directory request; body is a single item, not a list.
 */
using LitJson;

namespace com.quavalia.vroom
{    
    // 获取官方资源目录响应模型.
    public class OfficialResourceDirResponseModel : ResponseModel
    {
        public OfficialResourceDirItemModel body;
    }
}
