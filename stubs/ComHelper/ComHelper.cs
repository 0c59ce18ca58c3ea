// Stand-in for the helper library "ComHelper" that 006_iOSDeviceManager is written against: only the
// members it calls (logging, time and hash helpers, settings, a file download).
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace ComHelper
{
    public enum LogerLevel
    {
        Error,
        Debug,
        Critical,
        CatchException
    }

    /// <summary>Writes log lines to standard error when the setting COMHELPER_LOG is set.</summary>
    public static class Loger
    {
        public static void WriteLine(string text, LogerLevel level)
        {
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("COMHELPER_LOG")))
                Console.Error.WriteLine("[" + level + "] " + text);
        }

        public static void WriteLine(string text, Exception ex)
        {
            WriteLine(text + ex, LogerLevel.CatchException);
        }
    }

    public static class IOSUtils
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>Seconds since 1970-01-01 UTC as local time.</summary>
        public static DateTime DateTimeFrom1970(long seconds)
        {
            return Epoch.AddSeconds(seconds).ToLocalTime();
        }

        /// <summary>Seconds since 1970-01-01 UTC as the time in UTC+8.</summary>
        public static DateTime DateTimeFrom1970_8(long seconds)
        {
            return DateTime.SpecifyKind(Epoch.AddSeconds(seconds).AddHours(8), DateTimeKind.Unspecified);
        }
    }

    /// <summary>
    /// Settings. The name-map paths default to a folder under CommonApplicationData; the download URL
    /// comes from the setting IOS_TYPE_FILE_URL (no address is fixed here).
    /// </summary>
    public static class BaseConfig
    {
        private static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ComHelper");

        public static string AppleiOSTypeFileSavePath { get; set; } = Path.Combine(Folder, "AppleiOSType.plist");
        public static string OldAppleiOSTypeFileSavePath { get; set; } = Path.Combine(Folder, "AppleiOSType.old.plist");
        public static string AppleiOSTypeFileDownloadUrl { get; set; } = Environment.GetEnvironmentVariable("IOS_TYPE_FILE_URL") ?? string.Empty;

        /// <summary>There is no Apple Mobile Device service to start on this machine.</summary>
        public static bool StartAppleMobileService()
        {
            return false;
        }
    }

    public static class HttpHelper
    {
        /// <summary>Downloads url to path (its folder is made); false on any failure.</summary>
        public static bool DownloadFile(string url, string path)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                using (var client = new WebClient())
                {
                    client.DownloadFile(url, path);
                }
                return true;
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DownloadFile " + url + " failed: ", ex);
                return false;
            }
        }
    }

    public static class HashHelper
    {
        /// <summary>MD5 of the UTF-8 bytes, as lower-case hex.</summary>
        public static string ComputeUTF8StrMD5(string text)
        {
            using (var md5 = MD5.Create())
            {
                return System.ByteArrayHelper.ToHexString(md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty))).ToLowerInvariant();
            }
        }
    }
}

namespace ComHelper.AsyncTaskHelper
{
    /// <summary>A running background task (named by signatures only).</summary>
    public interface IAsyncTask
    {
    }

    public delegate void SyncCompletedHandler(object sender, object result, object userState);
}

namespace System
{
    public static class ByteArrayHelper
    {
        public static string ToHexString(byte[] data)
        {
            var sb = new StringBuilder(data.Length * 2);
            foreach (byte b in data)
                sb.Append(b.ToString("X2"));
            return sb.ToString();
        }
    }
}
