// Stands in for the ShareSDK plug-in (cn.sharesdk.unity3d, Hashtable API): the members the game calls. There is no
// share service here: a share is taken as done and answered through shareHandler on a later frame.
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        WeChat = 22,
        WeChatMoments = 23
    }

    public enum ResponseState
    {
        Success = 1,
        Fail = 2,
        Cancel = 3
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler authHandler;
        public EventHandler shareHandler;

        private int mReqID;

        /// <summary>
        /// Returns the request id; shareHandler gets (id, Success, platform, result) on a later frame.
        /// </summary>
        public int ShareContent(PlatformType platform, Hashtable content)
        {
            int reqID = ++mReqID;
            StartCoroutine(Answer(reqID, platform));
            return reqID;
        }

        private IEnumerator Answer(int reqID, PlatformType platform)
        {
            yield return null;
            if (shareHandler != null)
            {
                shareHandler(reqID, ResponseState.Success, platform, new Hashtable());
            }
        }
    }
}
