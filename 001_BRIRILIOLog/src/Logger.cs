/*
 * Appends a timestamped, uppercase hex dump of each written or read byte buffer to a log file in
 * the user's local application data folder.
 */
using System;
using System.IO;
using System.Linq;

namespace BRIRILIO.Log
{
    public static class Logger
    {
        private static string LocalPath => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        private static string LoggerPath => Path.Combine(LocalPath, "BRIRILIO.log");

        public static void LogWriteBuffer(byte[] buffer)
        {
            // Each byte becomes two hex digits joined by dashes, so {0x0A, 0xFF} logs as "0A-FF".
            AppendLogger("Write", string.Join("-", buffer.Select(x => x.ToString("X2"))));
        }

        public static void LogReadBuffer(byte[] buffer)
        {
            AppendLogger("Read", string.Join("-", buffer.Select(x => x.ToString("X2"))));
        }

        private static void AppendLogger(string type, string msg)
        {
            if (File.Exists(LoggerPath))
            {
                FileInfo fileInfo = new FileInfo(LoggerPath);
                // Once the file reaches 5 MiB it is deleted, so this entry starts a fresh log
                // instead of trimming old entries.
                if (fileInfo.Length >= 5242880)
                {
                    File.Delete(LoggerPath);
                }
            }

            string time = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");

            string text = $"[{time}] {type} {msg}";

            using (StreamWriter writer = new StreamWriter(LoggerPath, true))
            {
                // A blank line comes before each entry, separating entries in the file.
                writer.WriteLine();
                writer.WriteLine(text);
            }
        }
    }
}
