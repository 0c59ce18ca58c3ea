using System;
using iOSDeviceManager.Connect;

namespace iOSDeviceManager.Example
{
    /// <summary>
    /// Listens for devices and prints what the library reads from each one that connects, its trust
    /// (pairing), and each disconnect. Runs until Enter is pressed (or standard input closes).
    /// </summary>
    class Program
    {
        static void Main()
        {
            var connect = new iOSConnect();
            connect.Connect += (sender, e) =>
            {
                AMDevice device = e.Device;
                // Disconnect and Trust are handled first and return. Every other action value is
                // reported as a new connection.
                if (e.ConnectionAction == DeviceConnectionAction.Disconnect)
                {
                    Console.WriteLine("Disconnected: " + device.DeviceName);
                    return;
                }
                if (e.ConnectionAction == DeviceConnectionAction.Trust)
                {
                    Console.WriteLine("Trusted: " + device.DeviceName);
                    return;
                }
                var verification = new iPhoneVerification(device);
                Console.WriteLine("Connected: " + device.DeviceName);
                Console.WriteLine("  Product type: {0} ({1})", device.ProductType, device.DeviceType);
                Console.WriteLine("  Serial number: " + device.SerialNumber);
                Console.WriteLine("  iOS version: " + device.iOSVersion);
                Console.WriteLine("  Battery: {0}, {1}", device.BatteryLevel, device.BatteryStatus);
                Console.WriteLine("  Disk: {0} bytes, {1} available", device.TotalDisk, device.AvailableDisk);
                Console.WriteLine("  Storage vendor: " + device.diskVendorName);
                Console.WriteLine("  Activated: {0}, Jailbreaked: {1}, Find My iPhone: {2}", device.Activated, device.Jailbreaked, device.FindMyiPhone);
                Console.WriteLine("  Verification: score {0}, {1} stars", verification.TestingScore, verification.TestingStar);
                // The handler is attached before StartCheckTrust so a result raised during that
                // call is not missed. Because this runs on every connect event, each one adds
                // another handler to that device object.
                device.OnDeviceTrustConnect += (d, trusted) => Console.WriteLine("Trust check: {0}, {1}", d.DeviceName, trusted);
                device.StartCheckTrust();
            };
            // The Connect handler is attached before listening starts so no event raised after
            // that point is missed.
            connect.StartListen();
            Console.WriteLine("Listening for devices; press Enter to stop.");
            Console.ReadLine();
            // Listening stops before Main returns, once Enter is read or input ends.
            connect.StopListen();
        }
    }
}
