/*
 * Request model for the official resource directory, which sends the platform as its only
 * parameter.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace com.quavalia.vroom
{
    // 获取官方资源目录请求模型.
    public class OfficialResourceDirRequestModel : RequestModel
    {
        public string platform;

        public OfficialResourceDirRequestModel()
            : base()
        {
            // The value is fixed to "android" whatever platform the app runs on.
            this.platform = "android";
        }

        public override List<KeyValuePair<string, string>> GetParams()
        {
            List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
            // The platform is the single pair in the returned list.
            parameters.Add(new KeyValuePair<string, string>("platform", this.platform));

            return parameters;
        }
    }
}
