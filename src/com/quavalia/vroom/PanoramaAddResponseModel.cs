using LitJson;

namespace com.quavalia.vroom
{
    // 新增全景响应模型.
    public class PanoramaAddResponseModel : ResponseModel
    {
        /// <summary>
        /// The panorama the server created.
        /// </summary>
        public PanoramaItemModel body;
    }
}
