using System;
using System.IO;

namespace AliV2CR
{
    /// <summary>
    /// 日志：程序集所在目录下按日期的日志文件
    /// </summary>
    public static class GLog
    {
        static readonly object locker = new object();

        public static void WLog(string msg)
        {
            Write(Path.GetDirectoryName(typeof(GLog).Assembly.Location), msg);
        }

        static void Write(string folder, string msg)
        {
            try
            {
                lock (locker)
                {
                    File.AppendAllText(Path.Combine(folder, "EvmetorPay_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + msg + Environment.NewLine);
                }
            }
            catch
            {
            }
        }
    }
}
