/*
 * Exercises the device layer against device files written by the Devices helper. Each test makes a
 * fresh device under its own udid, builds a listener, AMDevice, proxy or verification on it, and
 * checks what the library reads back. Editing a device's file after it is made, by rewriting
 * PairResult or deleting it, is how the tests drive trust and disconnect events. Tests that pair
 * delete the host pair record in finally blocks, because that record is written outside the
 * temporary device folder.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using ComHelper.DataType;
using iOSDeviceManager.APP;
using iOSDeviceManager.Connect;
using iOSDeviceManager.Helper;
using Xunit;

namespace Tests
{
    public class ConnectTests
    {
        [Fact]
        public void ListeningReportsConnectTrustAndDisconnect()
        {
            // Events arrive on the listener's thread; the blocking collection lets the test wait
            // for them with a timeout through Devices.WaitFor.
            var events = new BlockingCollection<DeviceConnectionEventArgs>();
            var connect = new iOSConnect();
            connect.Connect += (sender, e) => events.Add(e);
            // Listening starts before the device file is written, so the new udid's connection is
            // reported as an event.
            Assert.True(connect.StartListen());
            string udid = Devices.Make();
            try
            {
                // WaitFor skips events for other udids, such as devices left by earlier tests, and
                // gives null after ten seconds without a match.
                var connected = Devices.WaitFor(events, e => e.ConnectionAction == DeviceConnectionAction.Connection && e.Device.UUID == udid);
                Assert.NotNull(connected);
                Assert.Equal("Sample iPhone", connected.Device.DeviceName);

                // Pairing after a forced collection and finalizer pass requires the device object
                // handed out in the event to stay usable.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Assert.True(connected.Device.Pair());
                Assert.NotNull(Devices.WaitFor(events, e => e.ConnectionAction == DeviceConnectionAction.Trust && e.Device.UUID == udid));

                // Deleting the device's file removes the device, so the listener must then report
                // a disconnect for this udid.
                File.Delete(Path.Combine(Devices.Folder, udid + ".plist"));
                Assert.NotNull(Devices.WaitFor(events, e => e.ConnectionAction == DeviceConnectionAction.Disconnect && e.Device.UUID == udid));
            }
            finally
            {
                // Stopping in finally keeps the listener from outliving a failed assertion.
                Assert.True(connect.StopListen());
                File.Delete(Devices.PairRecord(udid));
            }
        }
    }

    public class AMDeviceTests
    {
        [Fact]
        public void IdentityComesFromLockdown()
        {
            // The locale zh-Hans_CN must give CN as the region, while salesArea, which comes from
            // the lockdown region info, stays US.
            var device = new AMDevice(Devices.Make(d => Devices.Section(d, "Domains", "com.apple.international")["Locale"] = "zh-Hans_CN"));
            Assert.Equal("Sample iPhone", device.DeviceName);
            Assert.Equal("iPhone9,1", device.ProductType);
            Assert.Equal("iPhone 7", device.DeviceType);
            Assert.Equal("F17SAMPLE0X1", device.SerialNumber);
            Assert.Equal("356000000000001", device.IMEI);
            Assert.Equal(new Version(15, 7, 1), device.iOSVersion);
            Assert.Equal("19H117", device.BuiltVersion);
            Assert.Equal("CN", device.TwoLetterRegionName);
            Assert.Equal("Black", device.DeviceColorStrName);
            Assert.Equal("Silver", device.EnclosureColorStrName);
            // ECID is an unsigned 64-bit value, hence the UL literal.
            Assert.Equal(1234567890123UL, device.ECID);
            Assert.Equal("A4:D1:8C:00:00:01", device.wifiAddress);
            Assert.Equal(1, device.simcardcount);
            Assert.Equal("US", device.salesArea);

            // An unrecognized region code such as ZZ/A does not surface; salesArea falls back to
            // US.
            var unknownRegion = new AMDevice(Devices.Make(d => Devices.Section(d, "Lockdown")["RegionInfo"] = "ZZ/A"));
            Assert.Equal("US", unknownRegion.salesArea);
        }

        [Fact]
        public void BatteryComesFromLockdownAndDiagnostics()
        {
            var device = new AMDevice(Devices.Make());
            // The level is a percent string built from the battery domain's current capacity of
            // 87, the same raw value RawValuesAndTheDeviceTypeTable reads directly.
            Assert.Equal("87%", device.BatteryLevel);
            Assert.Equal(BatteryStatus.Charging, device.BatteryStatus);
            Assert.Equal(312, device.cyclcount);
            // Battery life is a ratio, not a percent: 1800 / 1960 ≈ 0.918367, compared to six
            // decimal places.
            Assert.Equal(1800.0 / 1960, device.batterLift, 6);
            Assert.Equal("F5SAMPLEBATT0001", device.batterSeriNumber);

            // Clearing BatteryIsCharging alone turns the status to DisCharging.
            var unplugged = new AMDevice(Devices.Make(d => Devices.Section(d, "Domains", "com.apple.mobile.battery")["BatteryIsCharging"] = false));
            Assert.Equal(BatteryStatus.DisCharging, unplugged.BatteryStatus);
            // The sample is still charging here, so getting Full means the fully-charged flag is
            // checked ahead of the charging flag.
            var full = new AMDevice(Devices.Make(d => Devices.Section(d, "Domains", "com.apple.mobile.battery")["FullyCharged"] = true));
            Assert.Equal(BatteryStatus.Full, full.BatteryStatus);
        }

        [Fact]
        public void DiskUsageComesFromTheDiskDomain()
        {
            var device = new AMDevice(Devices.Make());
            Assert.Equal(128000000000L, device.TotalDisk);
            Assert.Equal(64000000000L, device.AvailableDisk);
            // UsedDisk is derived: 128000000000 total minus 64000000000 available gives
            // 64000000000.
            Assert.Equal(64000000000L, device.UsedDisk);
            Assert.Equal(12000000000L, device.SystemDiskSize);
        }

        [Fact]
        public void HardwarePartsComeFromDiagnosticsWithTheOlderStorageEntryAsFallback()
        {
            var device = new AMDevice(Devices.Make());
            Assert.Equal("TLC", device.disktype);
            Assert.Equal("Toshiba", device.diskVendorName);
            Assert.Equal("12.01", device.diskfirwareVersion);
            Assert.Equal("NVMe", device.diskChipset);
            Assert.Equal("DNSAMPLEREAR0001", device.rearCamera);
            Assert.Equal("DNSAMPLEFRONT001", device.frontCamera);
            Assert.Equal("0A1B2C3D4E5F6071", device.touchIDSerialNumber);
            Assert.Equal("C3SAMPLELCD00001", device.screenSerialNumber);
            Assert.Equal("MN8G2", device.salesModel);

            // Removing the NVMe controller entry and adding an ASPStorage entry takes the older
            // path. Two bits per cell gives MLC, the vendor name comes from that entry, and the
            // chipset falls back to SSD.
            var older = new AMDevice(Devices.Make(d =>
            {
                var registry = Devices.Section(d, "IORegistry");
                registry.Remove("AppleEmbeddedNVMeController");
                registry["ASPStorage"] = new NSDictionary { { "Device Characteristics", new NSDictionary { { "default-bits-per-cell", 2L }, { "vendor-name", "Hynix" } } } };
            }));
            Assert.Equal("MLC", older.disktype);
            Assert.Equal("Hynix", older.diskVendorName);
            Assert.Equal("SSD", older.diskChipset);
        }

        [Fact]
        public void StatusChecksFollowTheDevice()
        {
            var device = new AMDevice(Devices.Make());
            Assert.True(device.Activated);
            Assert.False(device.Jailbreaked);
            Assert.True(device.FindMyiPhone);
            Assert.False(device.IsBackupEncrypt);
            // With the backup service listed in the sample, the device is not reported as password
            // protected.
            Assert.False(device.CheckPasswordProtected());

            var other = new AMDevice(Devices.Make(d =>
            {
                // One device flips every check at once: an unactivated state, an extra app whose
                // bundle id the jailbreak check looks for, no Find My association, backup
                // encryption on, and the backup service removed from the service list.
                Devices.Section(d, "Lockdown")["ActivationState"] = "Unactivated";
                Devices.Section(d, "Apps")["org.coolstar.SileoStore"] = new NSDictionary { { "CFBundleIdentifier", "org.coolstar.SileoStore" } };
                Devices.Section(d, "Domains", "com.apple.fmip")["IsAssociated"] = false;
                Devices.Section(d, "Domains", "com.apple.mobile.backup")["WillEncrypt"] = true;
                ((NSArray)d["Services"]).Remove("com.apple.mobilebackup2");
            }));
            Assert.False(other.Activated);
            Assert.True(other.Jailbreaked);
            Assert.False(other.FindMyiPhone);
            Assert.True(other.IsBackupEncrypt);
            Assert.True(other.CheckPasswordProtected());
        }

        [Fact]
        public void TrustIsReportedOnceUntrustedAndOnceWhenThePairingIsAccepted()
        {
            // With PairResult set to -19, Connect still succeeds but Pair and ValidatePair both
            // fail.
            string udid = Devices.Make(d => d["PairResult"] = -19L);
            string record = Devices.PairRecord(udid);
            var device = new AMDevice(udid);
            Assert.True(device.Connect());
            Assert.False(device.Pair());
            Assert.False(device.ValidatePair());

            var trust = new BlockingCollection<bool>();
            device.OnDeviceTrustConnect += (d, trusted) => trust.Add(trusted);
            // Trust is checked in the background. While the device stays untrusted, one false must
            // arrive within five seconds, and nothing more may follow in the next 2.5 seconds, so
            // the untrusted state is reported once rather than on every check.
            device.StartCheckTrust();
            Assert.False(Devices.WaitFor(trust, t => true, 5));
            Thread.Sleep(2500);
            Assert.Empty(trust);

            // No host pair record exists yet; it may appear only once pairing is accepted.
            Assert.False(File.Exists(record));
            // Rewriting PairResult to 0 lets the next check succeed. That must produce a single
            // true event, write the pair record and make ValidatePair pass. The 1.5-second quiet
            // period shows acceptance is also reported only once.
            Devices.Change(udid, d => d["PairResult"] = 0L);
            try
            {
                Assert.True(Devices.WaitFor(trust, t => true, 5));
                Assert.True(File.Exists(record));
                Assert.True(device.ValidatePair());
                Thread.Sleep(1500);
                Assert.Empty(trust);
            }
            finally
            {
                File.Delete(record);
            }
        }

        [Fact]
        public void RawValuesAndTheDeviceTypeTable()
        {
            var device = new AMDevice(Devices.Make());
            // With a domain name the raw dictionary keeps native types, 87 as a long. An empty
            // name gives the top-level lockdown values, and an unknown domain gives null.
            Assert.Equal(87L, device.GetCopyDicValue("com.apple.mobile.battery")["BatteryCurrentCapacity"]);
            Assert.Equal("iPhone9,1", device.GetCopyDicValue("")["ProductType"]);
            Assert.Null(device.GetCopyDicValue("com.apple.none"));
            Assert.Equal(true, device.GetValue("com.apple.fmip", "IsAssociated"));
            // Unlike GetCopyDicValue, GetValue returns an empty string rather than null for an
            // unknown domain.
            Assert.Equal(string.Empty, device.GetValue("com.apple.none", "Key"));
            Assert.Equal("iPad Air 2", AMDevice.GetDeiceType("iPad5,3"));
            Assert.Equal("iPad Pro (11-inch) (2nd generation)", AMDevice.GetDeiceType("iPad8,10"));
            Assert.Equal("iPad Pro (12.9-inch) (4th generation)", AMDevice.GetDeiceType("iPad8,12"));
            Assert.Equal("iPad Air 5 (WiFi)", AMDevice.GetDeiceType("iPad13,16"));
            Assert.Equal("Apple Watch Series 1", AMDevice.GetDeiceType("Watch2,4"));
            Assert.Equal("Apple Watch Series 2", AMDevice.GetDeiceType("Watch2,6"));
            // Unknown identifiers give "unknown", but an empty identifier gives an empty string.
            Assert.Equal("unknown", AMDevice.GetDeiceType("Gadget1,1"));
            Assert.Equal(string.Empty, AMDevice.GetDeiceType(""));
        }
    }

    public class InstallationProxyTests
    {
        /// <summary>
        /// Builds a minimal package in the temporary folder: a zip holding only an Info.plist under
        /// Payload/Sample.app that carries the bundle id and name.
        /// </summary>
        static string Ipa(string bundleId)
        {
            string path = Path.Combine(Devices.Folder, bundleId + ".ipa");
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            using (var info = new StreamWriter(zip.CreateEntry("Payload/Sample.app/Info.plist").Open()))
            {
                info.Write(Encoding.UTF8.GetString(PListConvert.ToPlist(new NSDictionary { { "CFBundleIdentifier", bundleId }, { "CFBundleName", "Sample" } })));
            }
            return path;
        }

        [Fact]
        public void InstallLookUpAndUninstallAnApp()
        {
            var device = new AMDevice(Devices.Make());
            using (var proxy = new InstallationProxyService(device))
            {
                // Start must succeed before install, lookup or uninstall are called on the proxy.
                Assert.True(proxy.Start());
                Assert.True(proxy.Install(Ipa("com.example.sample")));
                NSDictionary found;
                // Three ids are looked up, and only the two installed ones come back: the new app
                // and com.example.notes from the sample. The missing id is left out rather than
                // failing the call. Keys are sorted because dictionary order is not fixed.
                Assert.True(proxy.LookupApps(new[] { "com.example.sample", "com.example.notes", "com.example.none" }, out found));
                Assert.Equal(new[] { "com.example.notes", "com.example.sample" }, found.TryGetDict("LookupResult").Keys.OrderBy(k => k).ToArray());

                Assert.True(proxy.Uninstall("com.example.sample"));
                // A second uninstall of the same id fails, yet a later lookup still succeeds, with
                // an empty result.
                Assert.False(proxy.Uninstall("com.example.sample"));
                Assert.True(proxy.LookupApps(new[] { "com.example.sample" }, out found));
                Assert.Empty(found.TryGetDict("LookupResult"));
                // A path that does not exist makes Install return false rather than throw.
                Assert.False(proxy.Install(Path.Combine(Devices.Folder, "missing.ipa")));
            }
        }
    }

    public class PListHelperTests
    {
        [Fact]
        public void NativePlistsBecomeDictionariesAndPropertyLists()
        {
            var source = new NSDictionary { { "Name", "value" }, { "Count", 3L }, { "Nested", new NSDictionary { { "On", true } } } };
            // The source is turned into XML, parsed and rewritten as a binary plist, so
            // PListFromData is fed binary input. The native handle it gives then feeds both
            // converters.
            byte[] binary = Claunia.PropertyList.BinaryPropertyListWriter.WriteToArray(Claunia.PropertyList.XmlPropertyListParser.Parse(PListConvert.ToPlist(source)));
            IntPtr native;
            PListHelper.PListFromData(binary, (uint)binary.Length, out native);
            NSDictionary dict = PListHelper.PtrToNSDictionary(native);
            Assert.Equal("value", dict["Name"]);
            Assert.Equal(3L, dict["Count"]);
            Assert.Equal(true, dict.TryGetDict("Nested")["On"]);
            Assert.Equal("value", ((NSDictionary)PListHelper.PtrToXMLPlist(native).Root)["Name"]);
            // A zero handle gives null rather than an exception.
            Assert.Null(PListHelper.PtrToNSDictionary(IntPtr.Zero));
        }
    }

    public class VerificationTests
    {
        [Fact]
        public void FactoryRecordAgainstLiveDetailsGivesScoreStarsAndChecks()
        {
            // With the unchanged sample, the factory record agrees with the live device, so
            // nothing is deducted.
            var verification = new iPhoneVerification(new AMDevice(Devices.Make()));
            Assert.Equal(100, verification.TestingScore);
            Assert.Equal(5.0, verification.TestingStar);
            Assert.True(verification.VerifyUUID);
            Assert.True(verification.VerifySerialNumber);
            Assert.Equal("DNSAMPLEREAR0001", verification.DeviceFactory.RearCamera);
            Assert.Equal("1234567890123", verification.DeviceDetails.ECID);
            Assert.Equal("https://checkcoverage.apple.com/?sn=F17SAMPLE0X1", verification.WarrantyDateUrl);

            var replaced = new iPhoneVerification(new AMDevice(Devices.Make(d =>
                Devices.Section(d, "MobileGestalt")["RearFacingCameraModuleSerialNumber"] = "DNOTHERREAR00001")));
            // Changing only the rear camera serial costs 10 points and half a star; both cases fit
            // score divided by 20, 100/20 = 5 and 90/20 = 4.5.
            Assert.Equal(90, replaced.TestingScore);
            Assert.Equal(4.5, replaced.TestingStar);

            var reserialled = new iPhoneVerification(new AMDevice(Devices.Make(d => Devices.Section(d, "Lockdown")["SerialNumber"] = "F17OTHER0X99")));
            // The factory serial keeps the recorded value while the live serial changes, so the
            // serial and UUID checks both fail.
            Assert.Equal("F17SAMPLE0X1", reserialled.DeviceFactory.SerialNumber);
            Assert.False(reserialled.VerifySerialNumber);
            Assert.False(reserialled.VerifyUUID);
        }

        [Fact]
        public void ADeviceWithoutAFactoryRecordTakesItsOwnValues()
        {
            var verification = new iPhoneVerification(new AMDevice(Devices.Make(d =>
                Devices.Section(d, "Domains").Remove("com.apple.mobile.internal"))));
            // With the internal domain gone there is no factory record, so DeviceFactory copies
            // the device's own sales model, area and serial, and the score stays 100.
            Assert.Equal("MN8G2", verification.DeviceFactory.SalesModel);
            Assert.Equal("US", verification.DeviceFactory.SalesArea);
            Assert.Equal("F17SAMPLE0X1", verification.DeviceFactory.SerialNumber);
            Assert.Equal(100, verification.TestingScore);

            // A record without its header has no fields to give: the device's own values are taken.
            var unreadable = new iPhoneVerification(new AMDevice(Devices.Make(d =>
                Devices.Section(d, "Domains", "com.apple.mobile.internal")["SysCfgData"] = new byte[64])));
            Assert.Equal("F17SAMPLE0X1", unreadable.DeviceFactory.SerialNumber);
            Assert.Equal("MN8G2", unreadable.DeviceFactory.SalesModel);

            // Without a rear camera serial the Touch ID date stands on its own.
            var noRearCamera = new iPhoneVerification(new AMDevice(Devices.Make(d =>
            {
                Devices.Section(d, "Domains").Remove("com.apple.mobile.internal");
                Devices.Section(d, "MobileGestalt").Remove("RearFacingCameraModuleSerialNumber");
            })));
            // The date must be set, and it must match the first device, which kept its rear camera
            // serial, for both the factory side and the live details.
            Assert.NotEqual(default(DateTime), verification.DeviceFactory.TouchIDProductDate);
            Assert.Equal(verification.DeviceFactory.TouchIDProductDate, noRearCamera.DeviceFactory.TouchIDProductDate);
            Assert.Equal(verification.DeviceDetails.TouchIDProductDate, noRearCamera.DeviceDetails.TouchIDProductDate);
        }
    }
}
