// Stand-in for ShareSDK for Unity (cn.sharesdk.unity3d): no sharing app is installed and no one is authorized, so each request is answered as cancelled on the next frame.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    /// <summary>
    /// ShareSDK for Unity's PlatformType has many more platforms, each with its own fixed number;
    /// here only these five exist, numbered 0 to 4 by their order, so an int cast to or from a
    /// platform does not match the library's values.
    /// </summary>
    public enum PlatformType
    {
        Facebook,
        QZone,
        VKontakte,
        WeChat,
        WeChatMoments
    }

    public enum ResponseState
    {
        Success,
        Fail,
        Cancel
    }

    public enum ContentType
    {
        Image,
        Link
    }

    public delegate void ResponseHandler(int requestId, ResponseState state, PlatformType type, Hashtable data);

    // What to share; the stand-in only holds it.
    public class ShareContent
    {
        private string _title;
        private string _text;
        private string _url;
        private string _imageUrl;
        private int _shareType;
        private bool _enableClientShare;

        public void SetTitle(string title)
        {
            _title = title;
        }

        public void SetText(string text)
        {
            _text = text;
        }

        public void SetUrl(string url)
        {
            _url = url;
        }

        public void SetImageUrl(string imageUrl)
        {
            _imageUrl = imageUrl;
        }

        public void SetShareType(int shareType)
        {
            _shareType = shareType;
        }

        public void SetEnableClientShare(bool enable)
        {
            _enableClientShare = enable;
        }
    }

    public class ShareSDK : MonoBehaviour
    {
        public ResponseHandler authHandler;
        public ResponseHandler showUserHandler;
        public ResponseHandler shareHandler;

        private int _lastRequestId;
        private readonly List<PendingAnswer> _pending = new List<PendingAnswer>();

        private class PendingAnswer
        {
            public int requestId;
            public PlatformType platform;
            public bool toShareHandler;
        }

        public bool IsClientValid(PlatformType platform)
        {
            return false;
        }

        public bool IsAuthorized(PlatformType platform)
        {
            return false;
        }

        public int ShareContent(PlatformType platform, ShareContent content)
        {
            return Enqueue(platform, true);
        }

        public int GetUserInfo(PlatformType platform)
        {
            return Enqueue(platform, false);
        }

        // Nothing is authorized: the auth info is empty and there is nothing to cancel.
        public Hashtable GetAuthInfo(PlatformType platform)
        {
            return new Hashtable();
        }

        public void CancelAuthorize(PlatformType platform)
        {
        }

        private int Enqueue(PlatformType platform, bool toShareHandler)
        {
            _lastRequestId++;
            _pending.Add(new PendingAnswer { requestId = _lastRequestId, platform = platform, toShareHandler = toShareHandler });
            return _lastRequestId;
        }

        // The answers come on a later frame, after the caller has kept the request id.
        private void Update()
        {
            if (_pending.Count == 0)
            {
                return;
            }
            PendingAnswer[] answers = _pending.ToArray();
            _pending.Clear();
            foreach (PendingAnswer answer in answers)
            {
                ResponseHandler handler = answer.toShareHandler ? shareHandler : showUserHandler;
                if (handler != null)
                {
                    handler(answer.requestId, ResponseState.Cancel, answer.platform, new Hashtable());
                }
            }
        }
    }
}
