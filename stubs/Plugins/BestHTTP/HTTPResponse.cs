// Stands in for the BestHTTP plug-in (HTTPResponse): the members the game calls, filled by HTTPRequest from the
// System.Net.Http reply.
using System.Collections.Generic;
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        private readonly object mFragmentLock = new object();
        private List<byte[]> mFragments;
        private string mDataAsText;

        internal HTTPResponse(int statusCode, string message)
        {
            StatusCode = statusCode;
            Message = message;
        }

        public int StatusCode { get; private set; }
        public string Message { get; private set; }

        public bool IsSuccess
        {
            get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; }
        }

        /// <summary>
        /// The whole body; null for a streamed download, whose body comes through GetStreamedFragments.
        /// </summary>
        public byte[] Data { get; internal set; }

        public string DataAsText
        {
            get
            {
                if (Data == null)
                {
                    return string.Empty;
                }
                if (mDataAsText == null)
                {
                    mDataAsText = Encoding.UTF8.GetString(Data);
                }
                return mDataAsText;
            }
        }

        /// <summary>
        /// True once the last fragment of a streamed download has been received.
        /// </summary>
        public bool IsStreamingFinished { get; internal set; }

        /// <summary>
        /// The fragments received since the last call, oldest first, or null when there are none.
        /// </summary>
        public List<byte[]> GetStreamedFragments()
        {
            lock (mFragmentLock)
            {
                List<byte[]> fragments = mFragments;
                mFragments = null;
                return fragments;
            }
        }

        internal bool HasStreamedFragments
        {
            get
            {
                lock (mFragmentLock)
                {
                    return mFragments != null;
                }
            }
        }

        internal void AddStreamedFragment(byte[] fragment)
        {
            lock (mFragmentLock)
            {
                if (mFragments == null)
                {
                    mFragments = new List<byte[]>();
                }
                mFragments.Add(fragment);
            }
        }
    }
}
