/*
 * Appends one timestamped line per call to log.txt in the application's base directory, creating
 * the file on the first write.
 */
using System;
using System.IO;

namespace WekChat.Common
{
    /// <summary>日志：带时间的一行，追加到程序旁的 log.txt</summary>
    public static class Log
    {
        private static readonly object locker = new object();

        public static void i(string message)
        {
            // The lock keeps lines from concurrent callers in this process from interleaving.
            lock (locker)
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + message + Environment.NewLine);
            }
        }
    }
}
