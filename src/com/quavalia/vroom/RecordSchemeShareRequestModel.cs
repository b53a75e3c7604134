/*
 * Request body that records a scheme share: scene id, device type, comma-joined product ids and a
 * share channel string chosen from the platform. Only `OfficialWebsite` shares also carry the
 * image, comma-joined area ids and description; other platforms leave those null.
 */
using System.Linq;

namespace com.quavalia.vroom
{
	public class RecordSchemeShareRequestModel : RequestModel
	{
		/// <summary>
		/// Not set by the constructor.
		/// </summary>
		public string access_token;
		public string scene_id;
		public string scheme_device;
		public string scheme_share;
		public string product_ids;
		public string scheme_image;
		public string area_ids;
		public string scheme_desc;

		public RecordSchemeShareRequestModel(string sceneId, SharePlatformType shareType, string[] productIds, string imageStr, string[] areaIds, string desc)
		{
			scene_id = sceneId;
			scheme_device = SystemInfoUtility.DeviceType;
			// For example, `{"a","b"}` becomes `"a,b"`. `string.Join` throws
			// `ArgumentNullException` when the array is null.
			product_ids = string.Join(",", productIds);
			switch (shareType)
			{
				case SharePlatformType.OfficialWebsite:
					scheme_share = "official";
					scheme_image = imageStr;
					area_ids = string.Join(",", areaIds);
					scheme_desc = desc;
					break;
				case SharePlatformType.QQFriend:
					scheme_share = "qq";
					break;
				case SharePlatformType.WechatFriend:
					scheme_share = "wechat_friends";
					break;
				case SharePlatformType.WechatMoment:
					scheme_share = "wechat_moments";
					break;
				case SharePlatformType.LocalAlbum:
					scheme_share = "local_album";
					break;
				default:
					scheme_share = "Unknown";
					break;
			}
		}
	}
}
