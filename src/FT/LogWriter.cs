/*
 * Appends timestamped, space-separated log lines to one file per module under the application's
 * App_Data folder, creating the folder when it is absent.
 */
using System;
using System.IO;
using System.Web;

namespace FT
{
    public static class LogWriter
    {
        private static readonly object fileLock = new object();

        // Appends an entry to App_Data/<module>.log, which ASP.NET does not serve.
        public static void WriteLog(string page, string method, string message, string module)
        {
            string folder = Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data");
            // The static lock makes writers in this app domain take turns, so appends from
            // concurrent requests do not interleave.
            lock (fileLock)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, module + ".log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + page + " " + method + " " + message + Environment.NewLine);
            }
        }
    }
}
