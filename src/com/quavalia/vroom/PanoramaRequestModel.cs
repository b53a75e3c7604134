/*
 * Builds the request for one panorama scene. It sends the company, the scene and the device
 * identifier as three parameters.
 */
using System.Collections.Generic;

namespace com.quavalia.vroom
{
	public class PanoramaRequestModel : RequestModel
	{
		public string company_id;
		public string scene_id;
		public string user_id;

		public PanoramaRequestModel(CompanyInfo company, string scene_id)
		{
            // company must be non-null; only its id is copied into this request.
            this.company_id = company.company_id;
            this.scene_id = scene_id;
            // user_id is the device identifier, not a caller argument.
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
