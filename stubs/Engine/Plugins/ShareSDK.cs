// Stand-in for the ShareSDK plug-in (cn.sharesdk.unity3d): there is no share service here, so a share request is printed to stderr, recorded, and answered as failed.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        QQ,
        WeChat,
        WeChatMoments,
    }

    public enum ContentType
    {
        Image,
        Webpage,
    }

    public enum ResponseState
    {
        Success,
        Fail,
        Cancel,
    }

    public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

    // What is to be shared, field by field.
    public class ShareContent
    {
        internal Hashtable content = new Hashtable();

        public void SetTitle(string title) { content["title"] = title; }
        public void SetText(string text) { content["text"] = text; }
        public void SetUrl(string url) { content["url"] = url; }
        public void SetTitleUrl(string titleUrl) { content["titleUrl"] = titleUrl; }
        public void SetImagePath(string imagePath) { content["imagePath"] = imagePath; }
        public void SetImageUrl(string imageUrl) { content["imageUrl"] = imageUrl; }
        public void SetThumbImageUrl(string thumbImageUrl) { content["thumbImageUrl"] = thumbImageUrl; }
        public void SetShareType(int shareType) { content["type"] = shareType; }
    }

    public class ShareSDK : MonoBehaviour
    {
        // Every share request made in this run: "Platform {json of the content}".
        public static List<string> Requests = new List<string>();

        public EventHandler shareHandler;

        int mReqID;

        // Says the share client is present, so that requests reach ShareContent and are recorded.
        public bool IsClientValid(PlatformType platform)
        {
            return true;
        }

        // Records and prints the request, then answers shareHandler with Fail.
        public int ShareContent(PlatformType platform, ShareContent content)
        {
            int reqID = ++mReqID;
            string request = platform + " " + MiniJSON.jsonEncode(content.content);
            Requests.Add(request);
            Console.Error.WriteLine("[ShareSDK] share " + request + " (no share service here)");
            if (shareHandler != null)
            {
                Hashtable result = new Hashtable();
                result["error_code"] = -1;
                result["error_msg"] = "no share service";
                shareHandler(reqID, ResponseState.Fail, platform, result);
            }
            return reqID;
        }
    }
}
