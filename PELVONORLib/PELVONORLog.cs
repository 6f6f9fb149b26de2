/*
 * Writes one line per call to the System.Diagnostics trace listeners, prefixed with the local time
 * to the millisecond and "INFO".
 */
using System;
using System.Diagnostics;

namespace PELVONOR
{
    /// <summary>
    /// 日志
    /// </summary>
    public static class PELVONORLog
    {
        public static void Info(string message)
        {
            Trace.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " INFO " + message);
        }
    }
}
