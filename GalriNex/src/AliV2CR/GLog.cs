/*
 * Appends timestamped lines to a per-day log file, either beside the assembly or in the user's
 * documents, and never lets a logging error reach the caller.
 */
using System;
using System.IO;

namespace AliV2CR
{
    /// <summary>
    /// 日志：程序集所在目录下按日期的日志文件
    /// </summary>
    public static class GLog
    {
        /// <summary>
        /// One lock serializes writes from the UI thread and from the wait forms' background
        /// threads.
        /// </summary>
        static readonly object locker = new object();

        /// <summary>
        /// 网页调用（is_web 为 1）
        /// </summary>
        public static bool _isWeb;

        public static void WLog(string msg)
        {
            Write(Path.GetDirectoryName(typeof(GLog).Assembly.Location), msg);
        }

        /// <summary>
        /// 写到用户文档目录下 EvmetorPay 文件夹的日志
        /// </summary>
        public static void MyDocLog(string msg)
        {
            Write(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "EvmetorPay"), msg);
        }

        static void Write(string folder, string msg)
        {
            try
            {
                lock (locker)
                {
                    Directory.CreateDirectory(folder);
                    // The file name changes at midnight, so each day's lines stay in one file;
                    // every line starts with a millisecond timestamp.
                    File.AppendAllText(Path.Combine(folder, "EvmetorPay_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + msg + Environment.NewLine);
                }
            }
            catch
            {
            }
        }
    }
}
