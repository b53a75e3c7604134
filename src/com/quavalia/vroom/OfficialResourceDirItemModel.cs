/*
 * RoomSceneItemModel appends each scene's file names to scene_image and scene_asset here to build
 * thumbnail and bundle URLs.
 */
namespace com.quavalia.vroom
{
    // 官方资源目录.
    public class OfficialResourceDirItemModel : ItemModel
    {
        public string paving_thumbnail;
        public string paving_mask;
        public string scene_image;
        public string scene_asset;
        public string platform;
    }
}
