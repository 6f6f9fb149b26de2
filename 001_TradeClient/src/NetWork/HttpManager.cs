/*
 * Runs one HTTP request at a time and reports the result through events. startHttpRequest clears
 * the previous request, stores the URL and body, and starts a thread that builds an
 * HttpWebRequest; a null body makes it a GET, and any other body makes it a POST whose body is
 * written in GetRequestStream. ResponseCallback reads the whole response, gunzips it when the
 * server says so, and hands it to Success. Web errors go to Failed, or to OnCanceled when the
 * request was aborted. URL, body, handlers, headers and the current request are all fields of one
 * instance, usually the shared one from getHttpManager, so starting a new request aborts and
 * forgets the previous one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Threading;
using TradeClient.Utils;

namespace TradeClient.NetWork
{
    public class HttpManager 
    {
        #region 延迟加载

        /// <summary>
        /// Shared instance, created on the first getHttpManager call; the public constructor still
        /// allows separate instances.
        /// </summary>
        private static HttpManager request_ = null;

        /// <summary>
        /// Creates the shared instance lazily; every later call returns that same object.
        /// </summary>
        public static HttpManager getHttpManager()
        {
            if (request_ == null)
            {
                request_ = new HttpManager();
                return request_;
            }

            return request_;
        }
        #endregion

        /// <summary>
        /// Extra request headers that SetHeaders copies onto each request; cleared by cleanHttp.
        /// </summary>
        private Dictionary<string, string> _headers = null;
        /// <summary>
        /// Caller-owned value kept alongside the request. The class only stores it and clears it in
        /// cleanHttp, so handlers that receive this manager as sender can fetch it back with
        /// getDataContext.
        /// </summary>
        private volatile object _dataContext = null;
        public HttpManager()
        {
            
        }

        public delegate void OnCanceledEventHandle(string message);
        private OnCanceledEventHandle _onCanceled;
        public event OnCanceledEventHandle OnCanceled
        { 
            // Lock-free subscribe: read the current delegate, build the combined one, and publish
            // it only if the field still holds what was read. If another thread changed the field
            // in between, the loop retries. Every event accessor below follows the same pattern.
            add { 
                OnCanceledEventHandle ot, nt;
                do
                {
                    ot = _onCanceled;
                    nt = (OnCanceledEventHandle)Delegate.Combine(ot, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _onCanceled, nt, ot) != ot);
            }
            remove { 
                OnCanceledEventHandle ot, nt;
                do
                {
                    ot = _onCanceled;
                    nt = (OnCanceledEventHandle)Delegate.Remove(ot, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _onCanceled, nt, ot) != ot);
            }
        }

        public delegate void OnFailedEventHandle(string error);
        private OnFailedEventHandle _onFailed;
        public event OnFailedEventHandle OnFailed
        {
            add
            {
                OnFailedEventHandle ot, nt;
                do
                {
                    ot = _onFailed;
                    nt = (OnFailedEventHandle)Delegate.Combine(ot, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _onFailed, nt, ot) != ot);
            }
            remove
            {
                OnFailedEventHandle ot, nt;
                do
                {
                    ot = _onFailed;
                    nt = (OnFailedEventHandle)Delegate.Remove(ot, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _onFailed, nt, ot) != ot);
            }
        }

        /// <summary>
        /// result carries decoded text only for gzip responses and is empty otherwise, so handlers
        /// that need the body must use temp.
        /// </summary>
        public delegate void OnSuccessEventHandle(string result, byte[] temp);
        private OnSuccessEventHandle _onSuccess;
        public event OnSuccessEventHandle OnSuccess
        {
            add 
            {
                OnSuccessEventHandle ot,nt;
                do
                {
                    ot = _onSuccess;
                    nt = (OnSuccessEventHandle)Delegate.Combine(ot, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _onSuccess, nt, ot) != ot);     
            }
            remove
            {
                OnSuccessEventHandle ot,nt;
                do
                {
                    ot = _onSuccess;
                    nt = (OnSuccessEventHandle)Delegate.Remove(ot, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _onSuccess, nt, ot) != ot);       
            }
        }

        public delegate void OnFailedEventHandleWithSender(string error, object sender);
        private OnFailedEventHandleWithSender _onFailedWithSender;
        public event OnFailedEventHandleWithSender OnFailedWithSender
        {
            add
            {
                OnFailedEventHandleWithSender ot, nt;
                do
                {
                    ot = _onFailedWithSender;
                    nt = (OnFailedEventHandleWithSender)Delegate.Combine(ot, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _onFailedWithSender, nt, ot) != ot);
            }
            remove
            {
                OnFailedEventHandleWithSender ot, nt;
                do
                {
                    ot = _onFailedWithSender;
                    nt = (OnFailedEventHandleWithSender)Delegate.Remove(ot, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _onFailedWithSender, nt, ot) != ot);
            }
        }

        /// <summary>
        /// Unlike OnSuccess, this gets no bytes, so for responses that are not gzip it sees only an
        /// empty string; sender is this manager.
        /// </summary>
        public delegate void OnSuccessEventHandleWithSender(string result, object sender);
        private OnSuccessEventHandleWithSender _onSuccessWithSender;
        public event OnSuccessEventHandleWithSender OnSuccessWithSender
        {
            add
            {
                OnSuccessEventHandleWithSender ot, nt;
                do
                {
                    ot = _onSuccessWithSender;
                    nt = (OnSuccessEventHandleWithSender)Delegate.Combine(ot, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _onSuccessWithSender, nt, ot) != ot);
            }
            remove
            {
                OnSuccessEventHandleWithSender ot, nt;
                do
                {
                    ot = _onSuccessWithSender;
                    nt = (OnSuccessEventHandleWithSender)Delegate.Remove(ot, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _onSuccessWithSender, nt, ot) != ot);      
            }
        }

        /// <summary>
        /// Chosen in DoHttpWebRequest from whether a body is present, not passed in by callers.
        /// </summary>
        public enum RequestType
        {
            Post = 0,
            Get = 1
        }

        /// <summary>
        /// Replaced on each start. The thread only issues the asynchronous request: the Begin calls
        /// return at once and the callbacks run on thread-pool threads.
        /// </summary>
        private Thread tWork;
        /// <summary>
        /// Set only by setHttp and reset to true by cleanHttp.
        /// </summary>
        private bool _verify;
        private string _url;
        private string _body;
        private HttpWebRequest httpWeb_;

        /// <summary>
        /// Stores request settings without starting anything and without clearing handlers or
        /// headers. Paired with Run, it sends a request while keeping handlers that were attached
        /// beforehand.
        /// </summary>
        public void setHttp(string url, string body = null, bool verify = true)
        {
            _url = url;
            _body = body;
            _verify = verify;
        }

        /// <summary>
        /// cleanHttp runs first and drops handlers, headers and data context, so anything attached
        /// before this call is lost. The worker starts right away, so handlers attached afterwards
        /// only take effect if they are in place before the response arrives.
        /// </summary>
        public void startHttpRequest(string url, string body = null,bool verify = true)
        {
            cleanHttp(); //先取消当前的操作
            _url = url;
            _body = body;
            tWork = new Thread(Work);
            tWork.Start();
        }


        public void startHttpRequest(string url, string body)
        {
            cleanHttp();
            _url = url;
            _body = body;
            tWork = new Thread(Work);
            tWork.Start();
        }

        private void Work()
        {
            Run();
        }

        private void WorkOverSucess(object sender, EventArgs e)
        {
            _onSuccess.Invoke((string)sender, null);
        }

        private void WorkOverFailed(object sender, EventArgs e)
        {
            _onFailed.Invoke((string)sender);
        }

        /// <summary>
        /// Builds and begins the request on the calling thread from the stored URL and body; the
        /// results still arrive on callback threads.
        /// </summary>
        public void Run()
        {
            DoHttpWebRequest(_url, GetRequestStream);
        }
        
        public HttpWebRequest HttpWeb_
        {
            get { return httpWeb_; }
            set { httpWeb_ = value; }
        }

        /// <summary>
        /// Session id sent as a header on every request. cleanHttp does not clear it, so it
        /// persists across requests made through the same instance.
        /// </summary>
        private String gosessionid = null;
        public String Gosessionid
        {
            get { return gosessionid; }
            set { gosessionid = value; }
        }
        
        //外界可设置请求的头
        public void setHeader(Dictionary<String, String> headers)
        {
            _headers = headers; 
        }
        //外界可设置data
        public void setDataContext(object o) 
        {
            _dataContext = o;
        }
        //获取
        public object getDataContext()
        {
            return _dataContext;
        }

        //成功反馈
        //http://stackoverflow.com/questions/5028717/raisepropertychanged-dispatcher-issue-collection-was-modified
        private void Success(string result, byte[] temp)
        {
            // Handlers are copied to locals so that a cleanHttp on another thread, nulling the
            // fields between the check and the call, cannot cause a null invoke.
            OnSuccessEventHandle success = _onSuccess;
            OnSuccessEventHandleWithSender successWithSender = _onSuccessWithSender;
            if (success != null)
            {
                // Dispatcher.Invoke is synchronous: the callback thread waits until the OnSuccess
                // handlers have finished on the UI thread before OnSuccessWithSender runs on the
                // callback thread.
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        success(result, temp);
                    }));
       
            }
            if (successWithSender != null) {
                successWithSender(result, this);
            }
        }

        /// <summary>
        /// OnFailed handlers run on the UI thread, as OnSuccess handlers do (most of them touch the
        /// window that started the request); OnFailedWithSender runs on the thread that hit the error.
        /// </summary>
        private void Failed(String error)
        {
            // Copied to a local for the same reason as in Success; the lambda captures the local,
            // not the field.
            OnFailedEventHandle failed = _onFailed;
            if (failed != null)
            {
                IPRUtil.DoActionInUIThread(() => failed(error));
            }

            if (_onFailedWithSender != null) 
            {
                _onFailedWithSender(error, this);
            }
              
        }

        //回调
        private void ResponseCallback(IAsyncResult async)
        {
            // The request arrives as the state object passed to BeginGetResponse in
            // DoHttpWebRequest or GetRequestStream.
            HttpWebRequest request = (HttpWebRequest)async.AsyncState;
            WebResponse response = null;
            try
            {
                response = request.EndGetResponse(async);
                
                using (Stream dis = response.GetResponseStream())
                {
                    using (StreamReader reader = new StreamReader(dis))
                    {
                        String contenttype = response.Headers["Content-Encoding"];
                        long length = response.ContentLength;
                        String strResponseSignature = response.Headers["X-EMP-Signature"] ?? response.Headers["X-Emp-Signature"];
                        
                        // Logs only whether a Gosessionid header is present, masking its value as
                        // ***.
                        CCLog.Info(" Gosessionid = response.Headers[Gosessionid];" + (String.IsNullOrEmpty(response.Headers["Gosessionid"]) ? "" : "***"));
                        
                        // The comparison is exact and case-sensitive, so only the value gzip takes
                        // the decompression path.
                        if (!String.IsNullOrEmpty(contenttype) && contenttype.Equals("gzip"))
                        {
                            // The 1024 is only an initial capacity; the stream grows as ReadByByte
                            // writes into it.
                            MemoryStream buffer = new MemoryStream(1024);
                            this.ReadByByte(dis, length, buffer);
                            byte[] data = buffer.ToArray();

                            // Unzip.gunzip works on signed bytes, so each byte is reinterpreted as
                            // sbyte and back again with its bits unchanged, e.g. 0xFF becomes -1
                            // and then 255.
                            sbyte[] bs = new sbyte[data.Length];
                            for (int i = 0; i < bs.Length; i++)
                                bs[i] = (sbyte)data[i];

                            sbyte[] unzipdata = TradeClient.Utils.Unzip.gunzip(bs);

                            byte[] bs2 = new byte[unzipdata.Length];
                            for (int i = 0; i < bs2.Length; i++)
                                bs2[i] = (byte)unzipdata[i];

                            buffer.Close();

                            // Decompressed bytes are decoded as UTF-8 and passed on both as text
                            // and as raw bytes.
                            String ret = Encoding.UTF8.GetString(bs2, 0, bs2.Length);
                            Success(ret, bs2);
                        }
                        else if (_verify)
                        {
                            // Raw body bytes go to the handlers with an empty result string.
                            MemoryStream buffer = new MemoryStream(1024);
                            this.ReadByByte(dis, length, buffer);
                            byte[] data = buffer.ToArray();
                            buffer.Close();

                            Success("", data);
                        }
                        else
                        {
                            //not verify
                             MemoryStream buffer = new MemoryStream(1024);
                             this.ReadByByte(dis, length, buffer);
                             byte[] data = buffer.ToArray();
                             buffer.Close();
                             Success("", data);
                        }
                    }                    
                }
            }
            catch (System.Net.WebException werror)
            {
                System.Diagnostics.Debug.WriteLine(werror.Message);
                // RequestCanceled is what an Abort from cleanHttp produces, so it is reported
                // through OnCanceled with Const.NET_CANCELED instead of as a failure.
                if (werror.Status == WebExceptionStatus.RequestCanceled)
                {
                    if (_onCanceled != null)
                    {
                        _onCanceled(Const.NET_CANCELED);
                    }
                }
                else
                {
                    this.Failed(werror.Message);
                }
            }
            catch (Exception e)
            {
                // Any other error, such as one thrown inside gunzip or while reading, is reported
                // through Failed with its message.
                System.Diagnostics.Debug.WriteLine(e.Message);
                this.Failed(e.Message);
            }
            finally 
            {
                // response stays null when EndGetResponse throws, so only a response that was
                // actually obtained gets closed.
                if (response != null)
                {
                    response.Close();
                }
            }

        }

       
        //操作服务器
        private void GetRequestStream(IAsyncResult async)
        {
            try
            {
                WebRequest request = (WebRequest)async.AsyncState;
                // A body is always present when this runs, since DoHttpWebRequest opens a request
                // stream only for POST, which it picks when the body is non-null.
                if (this._body != null)
                {
                    Stream myRequestStream = request.EndGetRequestStream(async);
                    // The body is written as UTF-8 bytes exactly as given, with no escaping.
                    byte[] bs = Encoding.UTF8.GetBytes(_body);
                    myRequestStream.Write(bs, 0, bs.Length);
                    myRequestStream.Dispose();
                }
                // The response is requested only after the body has been written and the stream
                // disposed.
                request.BeginGetResponse(ResponseCallback, request);
            }
            catch (Exception e)
            {
                System.Net.WebException werror = e as System.Net.WebException;
                // Abort can also surface here while the request stream is still pending; it is
                // treated as a cancellation, as in ResponseCallback.
                if (werror != null && werror.Status == WebExceptionStatus.RequestCanceled)
                {
                    OnCanceledEventHandle canceled = _onCanceled;
                    if (canceled != null)
                    {
                        canceled(Const.NET_CANCELED);
                    }
                }
                else
                {
                    this.Failed(e.Message);
                }
            }
        }
        
        
        private void DoHttpWebRequest(string url,AsyncCallback getRequestStream)
        {
            // Example: startHttpRequest(url) with no body sends a GET; startHttpRequest(url,
            // "a=1") sends a POST with that body.
            RequestType type = this._body == null ? RequestType.Get : RequestType.Post;
            httpWeb_ = this.CreateHttp(url, type);
            // CreateHttp returns null after reporting the error through Failed, and in that case
            // nothing is sent.
            if (httpWeb_ != null) {
                if (gosessionid != null)
                {
                    // Add inserts the header using the name:value form, then Set replaces its
                    // value, leaving one gosessionid header.
                    httpWeb_.Headers.Add("gosessionid:" + gosessionid);
                    httpWeb_.Headers.Set("gosessionid", gosessionid); 
                }

                // GET goes straight to the response; POST first opens the request stream so that
                // GetRequestStream can write the body.
                if (type == RequestType.Get)
                    httpWeb_.BeginGetResponse(ResponseCallback, httpWeb_);
                else
                    httpWeb_.BeginGetRequestStream(getRequestStream, httpWeb_);       
            }
        }

        //此编码要求必须utf-8
        private string ReadByUtf(StreamReader reader, long len)
        {
            // Reads up to len characters, or until the end of the stream when len is -1; for
            // example, len 1200 reads chunks of 512, 512 and 176. A read that returns 0 ends the
            // loop early.
            StringBuilder sb = new StringBuilder(1024);
            char[] buf = new char[512]; //create a 512-byte buffer
            int bytesRead;
            if (len != -1)
            {
                while (len > 0)
                {
                    if ((bytesRead = reader.Read(buf, 0, (int)Math.Min(len, 512))) == 0)
                    {
                        break;
                    }
                    len -= bytesRead;
                    sb.Append(buf, 0, bytesRead);
                }
            }
            else
            {
                while ((bytesRead = reader.Read(buf, 0, 512)) != 0)
                {
                    sb.Append(buf, 0, bytesRead);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Same chunking as ReadByUtf, but on bytes. len is the response ContentLength, which is -1
        /// when the server sends none; the stream is then read to its end. For len 1300 it reads
        /// 512, 512 and 276 bytes, unless the stream ends first.
        /// </summary>
        private void ReadByByte(Stream dis, long len, MemoryStream buffer)
        {
            byte[] buf = new byte[512];
            int bytesRead;
            if (len != -1)
            {
                while (len > 0)
                {
                    if ((bytesRead = dis.Read(buf, 0, (int)Math.Min(len, 512))) == 0)
                    {
                        break;
                    }
                    len -= bytesRead;
                    buffer.Write(buf, 0, bytesRead);
                }
            }
            else
            {
                while ((bytesRead = dis.Read(buf, 0, 512)) != 0)
                {
                    buffer.Write(buf, 0, bytesRead);
                }
            }
        }


        //请求服务器取消操作
        public void cleanHttp()
        {
            if (httpWeb_ != null)
            {
                try
                {
                    // Abort makes pending Begin/End calls fail with RequestCanceled, which the
                    // callbacks report through OnCanceled; exceptions from Abort itself are only
                    // logged.
                    httpWeb_.Abort();
                }
                catch (Exception e)
                {
                    System.Diagnostics.Debug.WriteLine(e.ToString());
                }
                httpWeb_ = null;
            }

            //对任何事件监听函数置空。
            _onCanceled = null;
            _onFailed = null;
            _onSuccess = null;
            _onFailedWithSender = null;
            _onSuccessWithSender = null;

            // Resets per-request settings; Gosessionid and the thread field are left as they are.
            _verify = true;
            _url = string.Empty;
            _headers = null;
            _dataContext = null;
        }

        private HttpWebRequest CreateHttp(String url, RequestType type = RequestType.Post)
        {
            HttpWebRequest request = null;
            try{
                request =  WebRequest.Create(url) as HttpWebRequest;
              }
            catch (Exception e)
            {
                //WebRequest.Create 失败的话创建 失败
                this.Failed(e.Message);
                // Returning null tells DoHttpWebRequest to skip the request; the failure has
                // already been reported.
                return null;
            }

            request.Method = (type == RequestType.Get) ? "GET" : "POST";
            SetHeaders(request);
            return request;
        }

        private void SetHeaders(HttpWebRequest request)
        {
            if (_headers != null)
            {
                foreach (KeyValuePair<string,string> item in _headers)
                {
                    // Indexer assignment replaces any existing value for the same name instead of
                    // adding a second one.
                    request.Headers[item.Key] = item.Value;
                }
            }
            // The content type depends only on the method, octet-stream for GET and
            // form-urlencoded for POST, and is set after the custom headers.
            request.ContentType = (request.Method == "GET") ? "application/octet-stream" : "application/x-www-form-urlencoded";
        }


      
    }

}
