/*
 * Carries the official links returned by the server and opens them through NativeManager.
 */
using LitJson;
using UnityEngine;

namespace com.quavalia.vroom
{
    // 获取官方信息响应模型.
    public class OfficialInfoResponseModel : ResponseModel
    {
        // 忘记密码URL地址.
        public string forgot_password_url;
        // 官方网址URL地址.
        public string website_url;
        // 关于我们.
        public string contact;

        public OfficialInfoResponseModel()
        { }

        // 打开忘记密码页面.
        public void OnForgotPassword()
        {
            // An empty or missing URL makes the call do nothing, so pressing the button before the
            // response arrives has no effect.
            if (string.IsNullOrEmpty(this.forgot_password_url))
            {
                return;
            }

            NativeManager.OpenURL(this.forgot_password_url);
        }

        // 打开官方网站.
        public void OpenWebsite()
        {
            if (string.IsNullOrEmpty(this.website_url))
            {
                return;
            }

            NativeManager.OpenURL(this.website_url);
        }
    }
}
