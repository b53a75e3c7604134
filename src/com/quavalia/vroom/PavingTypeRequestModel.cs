/*
 * Requests the paving type list for a platform.
 */
using System.Collections.Generic;

namespace com.quavalia.vroom
{
	public class PavingTypeRequestModel : RequestModel
	{
		public string platform;

		public PavingTypeRequestModel()
		{
			// The platform is fixed to "android" whatever device runs the code; GetParams sends it
			// as the only parameter.
			this.platform = "android";
		}

		public override List<KeyValuePair<string, string>> GetParams()
		{
			List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>() {
				new KeyValuePair<string, string>("platform", this.platform)
			};

			return list;
		}
	}
}
