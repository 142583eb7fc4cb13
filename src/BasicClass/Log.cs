/*
 * Appends one timestamped line per message to log.txt in the program's base directory, creating
 * the file when it is absent.
 */
using System;
using System.IO;

namespace DCS_100.BasicClass
{
    /// <summary>
    /// 把错误记录追加到程序目录下的 log.txt
    /// </summary>
    public static class Log
    {
        public static void WriteLogToFile(string message)
        {
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt"),
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
        }
    }
}
