using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using ComHelper.DataType;

namespace Tests
{
    /// <summary>
    /// Stand-in devices for the tests: copies of the sample device file, with the values a test
    /// needs, in a folder the native stand-in is pointed at.
    /// </summary>
    static class Devices
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "devices" + Guid.NewGuid().ToString("N"));
        static readonly string Sample = Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "devices"), "*.plist")[0];

        static Devices()
        {
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("IOS_DEVICE_DIR", Folder);
        }

        /// <summary>Writes a copy of the sample under a new udid, changed as the test asks; gives the udid.</summary>
        public static string Make(Action<NSDictionary> change = null)
        {
            NSDictionary device = NSDictionary.FromFile(Sample);
            string udid = Guid.NewGuid().ToString("N") + "0123456789ab";
            Section(device, "Lockdown")["UniqueDeviceID"] = udid;
            change?.Invoke(device);
            Save(udid, device);
            return udid;
        }

        /// <summary>The host's pair record that the stand-in writes when pairing is accepted.</summary>
        public static string PairRecord(string udid) =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Apple", "Lockdown", udid + ".plist");

        public static NSDictionary Load(string udid) => NSDictionary.FromFile(Path.Combine(Folder, udid + ".plist"));

        public static void Save(string udid, NSDictionary device) =>
            File.WriteAllBytes(Path.Combine(Folder, udid + ".plist"), PListConvert.ToPlist(device));

        public static void Change(string udid, Action<NSDictionary> change)
        {
            NSDictionary device = Load(udid);
            change(device);
            Save(udid, device);
        }

        /// <summary>The dictionary at that path of keys (e.g. "Domains", "com.apple.fmip").</summary>
        public static NSDictionary Section(NSDictionary device, params string[] path)
        {
            foreach (string key in path)
                device = device.TryGetDict(key);
            return device;
        }

        public static T WaitFor<T>(BlockingCollection<T> events, Func<T, bool> match, int seconds = 10)
        {
            T item;
            var end = DateTime.Now.AddSeconds(seconds);
            while (events.TryTake(out item, Math.Max(0, (int)(end - DateTime.Now).TotalMilliseconds)))
            {
                if (match(item))
                    return item;
            }
            return default(T);
        }
    }
}
