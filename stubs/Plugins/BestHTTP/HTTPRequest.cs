// Stands in for the BestHTTP plug-in (HTTPRequest, HTTPMethods, HTTPRequestStates and the request delegates): the
// members the game calls. The request runs on a background task through System.Net.Http; its callbacks are handed
// to the main thread and run inside a frame, as the real library does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, int downloaded, int downloadLength);

    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);

    /// <summary>
    /// The real BestHTTP HTTPMethods enum also has Head, Put, Delete, Patch and other verbs, but
    /// this stub has only Get and Post.
    /// </summary>
    public enum HTTPMethods
    {
        Get,
        Post
    }

    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }

    public sealed class HTTPRequest
    {
        internal static readonly HttpRequestOptionsKey<HTTPRequest> OptionKey = new HttpRequestOptionsKey<HTTPRequest>("BestHTTP.HTTPRequest");

        private class FormItem
        {
            public string Name;
            public string Value;
            public byte[] Data;
        }

        private readonly HTTPMethods mMethod;
        private readonly OnRequestFinishedDelegate mCallback;
        private readonly Dictionary<string, string> mHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private List<FormItem> mForm;

        private long mDownloaded;
        private long mDownloadLength;
        private int mProgressPosted;
        private long mUploaded;
        private long mUploadLength;
        private int mUploadPosted;
        private int mFragmentsPosted;

        /// <summary>
        /// Set by the connect step when ConnectTimeout ran out before the server answered.
        /// </summary>
        internal volatile bool ConnectionTimedOut;

        public OnDownloadProgressDelegate OnProgress;
        public OnUploadProgressDelegate OnUploadProgress;

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
            : this(uri, HTTPMethods.Get, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            CurrentUri = uri;
            mMethod = methodType;
            mCallback = callback;
            State = HTTPRequestStates.Initial;
            ConnectTimeout = TimeSpan.FromSeconds(20);
            Timeout = TimeSpan.FromSeconds(60);
            StreamFragmentSize = 4 * 1024;
        }

        public Uri CurrentUri { get; private set; }
        public HTTPRequestStates State { get; private set; }
        public HTTPResponse Response { get; internal set; }
        public Exception Exception { get; private set; }
        public object Tag { get; set; }
        public HTTPProxy Proxy { get; set; }
        public byte[] RawData { get; set; }

        /// <summary>
        /// Nothing is cached here, so the flag only keeps its value.
        /// </summary>
        public bool DisableCache { get; set; }

        /// <summary>
        /// Time allowed to open the connection; running out ends the request as ConnectionTimedOut.
        /// </summary>
        public TimeSpan ConnectTimeout { get; set; }

        /// <summary>
        /// Time allowed for the whole request; running out ends it as TimedOut. A streamed download is only
        /// bound by it when EnableTimoutForStreaming is set.
        /// </summary>
        public TimeSpan Timeout { get; set; }

        /// <summary>
        /// A successful body is handed over in fragments of StreamFragmentSize bytes (GetStreamedFragments), with
        /// the callback called in state Processing as they arrive and once more in state Finished.
        /// </summary>
        public bool UseStreaming { get; set; }
        public bool EnableTimoutForStreaming { get; set; }
        public int StreamFragmentSize { get; set; }

        public void SetHeader(string name, string value)
        {
            mHeaders[name] = value;
        }

        public void SetRangeHeader(int firstBytePos)
        {
            SetHeader("Range", "bytes=" + firstBytePos + "-");
        }

        /// <summary>
        /// Fields alone are sent url-encoded; with binary data the form goes as multipart/form-data.
        /// </summary>
        public void AddField(string fieldName, string value)
        {
            AddFormItem(new FormItem { Name = fieldName, Value = value });
        }

        public void AddBinaryData(string fieldName, byte[] content)
        {
            AddFormItem(new FormItem { Name = fieldName, Data = content });
        }

        private void AddFormItem(FormItem item)
        {
            if (mForm == null)
            {
                mForm = new List<FormItem>();
            }
            mForm.Add(item);
        }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Queued;
            HTTPManager.SendRequest(this);
            return this;
        }

        internal async Task Process()
        {
            HTTPResponse response = null;
            Exception error = null;
            HTTPRequestStates end;
            bool streamed = false;
            HttpResponseMessage message = null;
            CancellationTokenSource timeout = new CancellationTokenSource();
            if (Timeout > TimeSpan.Zero)
            {
                timeout.CancelAfter(Timeout);
            }
            try
            {
                HttpRequestMessage request = await BuildMessage();
                message = await HTTPManager.GetClient(Proxy).SendAsync(request, HttpCompletionOption.ResponseHeadersRead, timeout.Token);
                response = new HTTPResponse((int)message.StatusCode, message.ReasonPhrase);
                bool streaming = UseStreaming && response.IsSuccess;
                if (streaming && !EnableTimoutForStreaming)
                {
                    timeout.CancelAfter(System.Threading.Timeout.InfiniteTimeSpan);
                }
                await ReadBody(message, response, streaming, timeout.Token);
                streamed = streaming;
                end = HTTPRequestStates.Finished;
            }
            catch (Exception e)
            {
                response = null;
                if (ConnectionTimedOut)
                {
                    end = HTTPRequestStates.ConnectionTimedOut;
                }
                else if (timeout.IsCancellationRequested)
                {
                    end = HTTPRequestStates.TimedOut;
                }
                else
                {
                    end = HTTPRequestStates.Error;
                    error = e;
                }
            }
            finally
            {
                if (message != null)
                {
                    message.Dispose();
                }
                timeout.Dispose();
            }
            HTTPManager.RequestDone(this);
            UnityEngine.EngineHost.RunOnMainThread(() =>
            {
                State = end;
                Response = response;
                Exception = error;
                if (streamed)
                {
                    response.IsStreamingFinished = true;
                }
                if (mCallback != null)
                {
                    mCallback(this, response);
                }
            });
        }

        private async Task<HttpRequestMessage> BuildMessage()
        {
            HttpRequestMessage request = new HttpRequestMessage(mMethod == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, CurrentUri);
            request.Options.Set(OptionKey, this);
            HttpContent content = null;
            if (mForm != null)
            {
                content = BuildForm();
            }
            else if (RawData != null)
            {
                content = new ByteArrayContent(RawData);
            }
            foreach (KeyValuePair<string, string> header in mHeaders)
            {
                if (request.Headers.TryAddWithoutValidation(header.Key, header.Value) || content == null)
                {
                    continue;
                }
                // A form sets its own Content-Type (with the multipart boundary).
                if (mForm != null && string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                content.Headers.Remove(header.Key);
                content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            if (content != null && OnUploadProgress != null)
            {
                content = new UploadContent(this, await content.ReadAsByteArrayAsync(), content.Headers);
            }
            request.Content = content;
            return request;
        }

        private HttpContent BuildForm()
        {
            if (!mForm.Exists(item => item.Data != null))
            {
                List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
                foreach (FormItem item in mForm)
                {
                    fields.Add(new KeyValuePair<string, string>(item.Name, item.Value));
                }
                return new FormUrlEncodedContent(fields);
            }
            MultipartFormDataContent multipart = new MultipartFormDataContent();
            foreach (FormItem item in mForm)
            {
                if (item.Data != null)
                {
                    ByteArrayContent part = new ByteArrayContent(item.Data);
                    part.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                    multipart.Add(part, item.Name, item.Name);
                }
                else
                {
                    multipart.Add(new StringContent(item.Value ?? string.Empty), item.Name);
                }
            }
            return multipart;
        }

        private async Task ReadBody(HttpResponseMessage message, HTTPResponse response, bool streaming, CancellationToken token)
        {
            long length = message.Content.Headers.ContentLength ?? -1;
            long downloaded = 0;
            using (Stream body = await message.Content.ReadAsStreamAsync(token))
            {
                if (!streaming)
                {
                    MemoryStream all = new MemoryStream();
                    byte[] buffer = new byte[8192];
                    int read;
                    while ((read = await body.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                    {
                        all.Write(buffer, 0, read);
                        downloaded += read;
                        PostDownloadProgress(downloaded, length);
                    }
                    response.Data = all.ToArray();
                    return;
                }
                byte[] fragment = new byte[Math.Max(1, StreamFragmentSize)];
                int filled = 0;
                while (true)
                {
                    int read = await body.ReadAsync(fragment, filled, fragment.Length - filled, token);
                    if (read > 0)
                    {
                        filled += read;
                        downloaded += read;
                        PostDownloadProgress(downloaded, length);
                    }
                    if (filled == fragment.Length || (read == 0 && filled > 0))
                    {
                        byte[] piece = new byte[filled];
                        Buffer.BlockCopy(fragment, 0, piece, 0, filled);
                        response.AddStreamedFragment(piece);
                        filled = 0;
                        if (read > 0)
                        {
                            PostFragments(response);
                        }
                    }
                    if (read == 0)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Fragments that arrived since the last hand-over are given to the callback in state Processing; the
        /// last ones come with the Finished call.
        /// </summary>
        private void PostFragments(HTTPResponse response)
        {
            if (Interlocked.Exchange(ref mFragmentsPosted, 1) != 0)
            {
                return;
            }
            UnityEngine.EngineHost.RunOnMainThread(() =>
            {
                Interlocked.Exchange(ref mFragmentsPosted, 0);
                if (!response.HasStreamedFragments)
                {
                    return;
                }
                State = HTTPRequestStates.Processing;
                Response = response;
                if (mCallback != null)
                {
                    mCallback(this, response);
                }
            });
        }

        private void PostDownloadProgress(long downloaded, long length)
        {
            if (OnProgress == null)
            {
                return;
            }
            Interlocked.Exchange(ref mDownloaded, downloaded);
            // An unknown length grows with the data, as for a chunked reply.
            Interlocked.Exchange(ref mDownloadLength, length >= 0 ? length : downloaded);
            if (Interlocked.Exchange(ref mProgressPosted, 1) != 0)
            {
                return;
            }
            UnityEngine.EngineHost.RunOnMainThread(() =>
            {
                Interlocked.Exchange(ref mProgressPosted, 0);
                OnProgress(this, (int)Interlocked.Read(ref mDownloaded), (int)Interlocked.Read(ref mDownloadLength));
            });
        }

        private void PostUploadProgress(long uploaded, long length)
        {
            Interlocked.Exchange(ref mUploaded, uploaded);
            Interlocked.Exchange(ref mUploadLength, length);
            if (Interlocked.Exchange(ref mUploadPosted, 1) != 0)
            {
                return;
            }
            UnityEngine.EngineHost.RunOnMainThread(() =>
            {
                Interlocked.Exchange(ref mUploadPosted, 0);
                OnUploadProgress(this, Interlocked.Read(ref mUploaded), Interlocked.Read(ref mUploadLength));
            });
        }

        /// <summary>
        /// The request body written in pieces, reporting each one to OnUploadProgress.
        /// </summary>
        private sealed class UploadContent : HttpContent
        {
            private readonly HTTPRequest mRequest;
            private readonly byte[] mBody;

            public UploadContent(HTTPRequest request, byte[] body, HttpContentHeaders headers)
            {
                mRequest = request;
                mBody = body;
                foreach (KeyValuePair<string, IEnumerable<string>> header in headers)
                {
                    if (!string.Equals(header.Key, "Content-Length", StringComparison.OrdinalIgnoreCase))
                    {
                        Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
            }

            protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
            {
                const int piece = 4096;
                for (int offset = 0; offset < mBody.Length; offset += piece)
                {
                    int count = Math.Min(piece, mBody.Length - offset);
                    await stream.WriteAsync(mBody, offset, count);
                    mRequest.PostUploadProgress(offset + count, mBody.Length);
                }
            }

            protected override bool TryComputeLength(out long length)
            {
                length = mBody.Length;
                return true;
            }
        }
    }
}
