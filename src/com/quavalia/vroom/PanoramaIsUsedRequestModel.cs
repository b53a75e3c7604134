/*
 * Builds the request that asks whether a panorama scene is in use. It sends the company, the scene
 * and a device-derived user as three string parameters.
 */
using System.Collections.Generic;

namespace com.quavalia.vroom
{
	public class PanoramaIsUsedRequestModel : RequestModel
	{
		public string company_id;
		public string user_id;
		public string scene_id;

		/// <summary>
		/// Leaves all three fields null, so GetParams sends null values unless the fields are
		/// assigned first.
		/// </summary>
		public PanoramaIsUsedRequestModel() : base()
		{
		}

		/**
		 * 判断全景是否被使用
		 */
		public PanoramaIsUsedRequestModel(string companyId, string sceneId)
		{
			this.company_id = companyId;
			this.scene_id = sceneId;
			// user_id is taken from the device identifier, not from an argument.
			this.user_id = SystemInfoUtility.DeviceID;
		}

		public override List<KeyValuePair<string, string>> GetParams()
		{
			List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>() {
				new KeyValuePair<string, string>("company_id", this.company_id),
				new KeyValuePair<string, string>("scene_id", this.scene_id),
				new KeyValuePair<string, string>("user_id", this.user_id)
			};
			
			return list;
		}
	}
}
