/*
 * Static logger. Each entry gets a local timestamp to the millisecond and a level, and goes to
 * Trace. When LOG_2_FILE is set, the entry is also appended to log.txt in the application base
 * directory.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace TradeClient.Utils
{
    /// <summary>
    /// 日志：写到跟踪输出，IPRConfig.LOG_2_FILE 时同时写入程序目录下的 log.txt
    /// </summary>
    public static class CCLog
    {
        /// <summary>
        /// Keeps two threads of this process from appending to the file at the same time.
        /// </summary>
        private static readonly object lockObj = new object();

        public static void Info(string message)
        {
            Write("INFO", message);
        }

        public static void Warn(string message)
        {
            Write("WARN", message);
        }

        public static void Error(string message)
        {
            Write("ERROR", message);
        }

        private static void Write(string level, string message)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + level + " " + message;
            Trace.WriteLine(line);
            if (IPRConfig.LOG_2_FILE)
            {
                lock (lockObj)
                {
                    // AppendAllText creates log.txt if it does not exist yet.
                    File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt"), line + Environment.NewLine);
                }
            }
        }
    }
}
