using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ComHelper;

namespace Tests
{
    /// <summary>
    /// Serves the stand-in name map on 127.0.0.1 and points the library's settings at it and at a
    /// fresh folder, once for the whole test run (the library downloads it once per process).
    /// </summary>
    static class NameMap
    {
        static NameMap()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            byte[] map = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppleiOSType.plist"));
            new Thread(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    context.Response.OutputStream.Write(map, 0, map.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            string folder = Path.Combine(Path.GetTempPath(), "namemap" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            BaseConfig.AppleiOSTypeFileSavePath = Path.Combine(folder, "AppleiOSType.plist");
            BaseConfig.OldAppleiOSTypeFileSavePath = Path.Combine(folder, "AppleiOSType.old.plist");
            BaseConfig.AppleiOSTypeFileDownloadUrl = "http://127.0.0.1:" + port + "/AppleiOSType.plist";
        }

        public static void Serve() { }
    }
}
