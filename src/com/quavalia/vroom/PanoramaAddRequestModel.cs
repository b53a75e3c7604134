/*
 * Request model for adding a panorama. It takes the company id, a scene id, a name, the product
 * ids as a single string, a thumbnail and six cube faces (front, back, left, right, up and down).
 * The images come in as Base64 strings, and the user id is the device id. GetParams turns each of
 * these twelve fields into a pair and logs all of them before returning the list.
 */
using System.Collections.Generic;
using LitJson;

namespace com.quavalia.vroom
{
    // 新增全景接口请求模型.
    public class PanoramaAddRequestModel : RequestModel
    {
        public string user_id;
        public string back;
        public string down;
        public string front;
        public string left;
        public string name;
        public string product_ids;
        public string right;
        public string scene_id;
        public string thumbnail;
        public string up;
        public string company_id;

        public PanoramaAddRequestModel(CompanyInfo companyInfo, string productIDs, string sceneID, string name,
            string thumbnailBase64, string frontBase64, string backBase64, string leftBase64, string rightBase64, string upBase64, string downBase64)
            : base()
        {
            this.company_id = companyInfo.company_id;
            this.scene_id = sceneID;
            this.name = name;
            this.thumbnail = thumbnailBase64;
            this.front = frontBase64;
            this.back = backBase64;
            this.left = leftBase64;
            this.right = rightBase64;
            this.up = upBase64;
            this.down = downBase64;
            // The user id is not a parameter but is taken from SystemInfoUtility.DeviceID, so two
            // requests from the same device carry the same user_id.
            this.user_id = SystemInfoUtility.DeviceID;
            this.product_ids = productIDs;
        }

        public override List<KeyValuePair<string, string>> GetParams()
        {
            List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
            // Exactly twelve pairs are added, one for each field, and a null field is sent as a
            // null value.
            parameters.Add(new KeyValuePair<string, string>("company_id", this.company_id));
            parameters.Add(new KeyValuePair<string, string>("scene_id", this.scene_id));
            parameters.Add(new KeyValuePair<string, string>("name", this.name));
            parameters.Add(new KeyValuePair<string, string>("user_id", this.user_id));
            parameters.Add(new KeyValuePair<string, string>("product_ids", this.product_ids));
            parameters.Add(new KeyValuePair<string, string>("thumbnail", this.thumbnail));
            parameters.Add(new KeyValuePair<string, string>("front", this.front));
            parameters.Add(new KeyValuePair<string, string>("back", this.back));
            parameters.Add(new KeyValuePair<string, string>("left", this.left));
            parameters.Add(new KeyValuePair<string, string>("right", this.right));
            parameters.Add(new KeyValuePair<string, string>("up", this.up));
            parameters.Add(new KeyValuePair<string, string>("down", this.down));

            // The log includes every Base64 image string in full, so one call can write very long
            // output.
            DebugLog.Log("PanoramaAddRequestModel GetParams \n\n"
                + "company_id = " + this.company_id + "\n"
                + "scene_id = " + this.scene_id + "\n"
                + "product_ids = " + this.product_ids + "\n"
                + "name = " + this.name + "\n"
                + "user_id = " + this.user_id + "\n"
                + "thumbnail = " + this.thumbnail + "\n"
                + "front = " + this.front + "\n"
                + "back = " + this.back + "\n"
                + "left = " + this.left + "\n"
                + "right = " + this.right + "\n"
                + "up = " + this.up + "\n"
                + "down = " + this.down);

            return parameters;
        }
    }
}
