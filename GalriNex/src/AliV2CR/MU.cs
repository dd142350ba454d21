/*
 * Static helpers for a payment client: a JSON POST that returns the response body as UTF-8 text, a
 * GET download to a file, topmost message boxes with fixed button sets, an exception-to-text
 * formatter and a shift from local time to UTC+8. The two-argument HttpReq only adds the shared
 * timeout from GParam.httpTimeOut. Both HTTP paths block the calling thread. They throw on
 * network, timeout or HTTP-status errors rather than returning a code, so callers wrap them in
 * their own try/catch.
 */
using System;
using System.Net;
using System.Windows.Forms;
using System.IO;

namespace AliV2CR
{
    public class MU
    {
        /// <summary>
        /// Forwards to the three-argument overload with GParam.httpTimeOut as the timeout in
        /// seconds, so whatever value that shared field holds at call time applies here.
        /// </summary>
        public static string HttpReq(string url, string postStr)
        {
            return HttpReq(url, postStr, GParam.httpTimeOut);
        }

        /// <summary>
        /// HttpReq 以JSON格式POST请求
        /// </summary>
        public static string HttpReq(string url, string postStr, int timeOut)
        {
            byte[] bdata, byRead;
            HttpWebRequest hwr;
            HttpWebResponse response;
            Stream outstream, respStream;

            // The body length is counted in UTF-8 bytes, not characters; a two-character Chinese
            // string such as "金额" is 6 bytes.
            bdata = System.Text.Encoding.UTF8.GetBytes(postStr);

            hwr = WebRequest.Create(url) as HttpWebRequest;

            // timeOut is in seconds and both limits take milliseconds; passing 30 gives 30000 ms
            // for connecting/response and 30000 ms for each stream read or write.
            hwr.Timeout = timeOut * 1000;
            hwr.ReadWriteTimeout = timeOut * 1000;
            hwr.Method = "POST";
            hwr.KeepAlive = false;
            hwr.ContentType = "application/json;charset=utf-8";

            // When the shared flag is false, a null Proxy makes the request go direct; otherwise
            // the default proxy configuration stays in effect.
            if (!GParam.proxy_usesystemdefault)
            {
                hwr.Proxy = null;
            }


            // ContentLength must be set before GetRequestStream is opened; it matches the UTF-8
            // byte array written below.
            hwr.ContentLength = bdata.Length;
            using (outstream = hwr.GetRequestStream())
            {
                outstream.Write(bdata, 0, bdata.Length);
            }
            // GetResponse throws WebException on timeout or a non-success HTTP status, so the body
            // is only read for successful responses.
            response = hwr.GetResponse() as HttpWebResponse;


            byRead = new byte[800];
            using (respStream = response.GetResponseStream())
            {
                //响应流
                int bufferLength = 1024;
                int hadRead = 0;

                using (MemoryStream ms = new MemoryStream())
                {
                    byte[] buffer = new byte[bufferLength];

                    // Reads 1024-byte chunks into a MemoryStream until Read returns 0; the whole
                    // body is held in memory before decoding.
                    do
                    {
                        hadRead = respStream.Read(buffer, 0, bufferLength);
                        ms.Write(buffer, 0, hadRead);
                    } while (hadRead > 0);
                    byRead = ms.ToArray();
                }
            }
            // Decoded as UTF-8 regardless of any charset the server declares.
            return System.Text.Encoding.UTF8.GetString(byRead);
        }

        /// <summary>
        /// All four dialogs share the caption "确定", a question icon and the first button as
        /// default; ServiceNotification lets the box appear without an owner window.
        /// </summary>
        public static DialogResult ShowYNtop(string msg)
        {
            return MessageBox.Show(msg, "确定", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
        }
        public static DialogResult ShowOKCancel_top(string msg)
        {
            return MessageBox.Show(msg, "确定", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
        }
        public static DialogResult ShowYesNoCancel_top(string msg)
        {
            return MessageBox.Show(msg, "确定", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
        }
        public static DialogResult ShowOK_top(string msg)
        {
            return MessageBox.Show(msg, "确定", MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
        }
        /// <summary>
        /// Null input gives an empty string. Otherwise it returns type name, message and stack
        /// trace, plus one level of InnerException; deeper nested exceptions are not included, and
        /// a failure while formatting returns whatever text was built so far.
        /// </summary>
        public static string GetExceptionDetail(Exception ex)
        {
            string sRET = string.Empty;
            if (ex == null)
            {
                return sRET;
            }

            try
            {
                sRET = string.Format("异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace);
                if (ex.InnerException != null)
                {
                    sRET += string.Format("InnerException异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.InnerException.GetType().Name, ex.InnerException.Message, ex.InnerException.StackTrace);
                }
            }
            catch
            {
            }

            return sRET;
        }


        /// <summary>
        /// Creates or overwrites FileFullName and streams the GET body into it in 1024-byte chunks,
        /// flushing each one.
        /// </summary>
        public static void DownLoadFile(string URL, string FileFullName)
        {
            HttpWebRequest requestd = (HttpWebRequest)HttpWebRequest.Create(URL);
            requestd.Method = "GET";
            using (HttpWebResponse responsed = (HttpWebResponse)requestd.GetResponse())
            using (var responseStream = responsed.GetResponseStream())
            using (var fsd = new FileStream(FileFullName, FileMode.Create, FileAccess.Write))
            {
                byte[] bufferd = new byte[1024];             //分段下载 

                int i = responseStream.Read(bufferd, 0, bufferd.Length);
                while (i > 0)
                {
                    // DoEvents keeps a UI thread's message queue pumping while the download runs
                    // on it.
                    Application.DoEvents();
                    fsd.Write(bufferd, 0, i);
                    fsd.Flush();
                    i = responseStream.Read(bufferd, 0, bufferd.Length);

                }
                fsd.Close();
                responseStream.Close();
            }

            // Waits a fixed 500 ms after the streams are closed before returning.
            System.Threading.Thread.Sleep(500);
        }
        /// <summary>
        /// ToUniversalTime treats an Unspecified Kind as local time, then eight hours are added; on
        /// a UTC+2 machine local 10:00 becomes 08:00 UTC and then 16:00. The result keeps Kind Utc.
        /// </summary>
        public static DateTime ToUtcPlus8(DateTime dtin)
        {
            return dtin.ToUniversalTime().AddHours(8);
        }
    }
}
