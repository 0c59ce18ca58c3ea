/*
 * Wraps one connected iOS device: the constructor opens a native device handle through
 * LibMobileAPI, copies its connection data and calls LoadInfo, which copies lockdown values (the
 * default domain plus the battery and international domains) into fields and then runs the
 * diagnostics relay service to fill in hardware details. Most public getters are lazy: when their
 * backing field is empty or null they call LoadInfo again, disk sizes come from InitDiskSize, and
 * jailbreak, Find My iPhone and backup encryption are queried again on every read. Pairing is
 * tracked by StartCheckTrust, which can queue a thread-pool poll that raises OnDeviceTrustConnect.
 * Static helpers turn a product-type string into a display name, and ColorFromProp maps reported
 * color codes to a Color and a color name.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using System.Threading;
using iOSDeviceManager.Helper;
using ComHelper;
using ComHelper.DataType;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Security.AccessControl;
using System.Drawing;
using Microsoft.Win32;
using System.Globalization;

namespace iOSDeviceManager.Connect
{
    /// <summary>
    /// An iOS device
    /// </summary>
    public class AMDevice
    {
        /// <summary>
        /// Native device handle created by CreateiDevice and passed to every LibMobileAPI call,
        /// either directly or through Handle; Reload replaces it.
        /// </summary>
        private IntPtr devicehandle;
        /// <summary>
        /// Filled only by Connect, with the lockdown connection it opens.
        /// </summary>
        private IntPtr connectionhandle;
        private string uuid;
        /// <summary>
        /// Connection data and type are copied from the native idevice_t struct once, in the
        /// constructor.
        /// </summary>
        private IntPtr conndata;
        private connection_type conntype;
        /// <summary>
        /// Stays null when ProductVersion is missing or does not parse, and iOSVersion calls
        /// LoadInfo again on every read while it is null.
        /// </summary>
        private Version osversion;
        private string productType;
        private string deviceClass;
        private string serialNumber;
        private string deviceName;
        private string builtVer;
        private string imei;
        /// <summary>
        /// Holds text such as "70%", built in LoadInfo from BatteryCurrentCapacity through the
        /// BatteryLevel setter.
        /// </summary>
        private string batteryLevel;
        private BatteryStatus batteryStatus;
        private DateTime unixTime;
        private string deviceType;
        private string language;
        private string locale;
        private string twoLetterRegionName;
        /// <summary>
        /// Written by StartCheckTrust and by the thread-pool poll in CheckTrustState, and read by
        /// CheckTrust; no lock guards it.
        /// </summary>
        private bool HasTrusted;
        /// <summary>
        /// Set through SetStopCheckTrustState and nowhere reset here, so once it is true, any later
        /// poll loop exits before its first check.
        /// </summary>
        private bool stopTrustState;
        /// <summary>
        /// The constructor sets Normal; after that only the iPhoneMode setter changes it.
        /// </summary>
        private iOSDeviceMode devicemode;
        private bool supportAirTraffic;
        private bool supportAirTrafficLoaded;
        /// <summary>
        /// Raised from the thread-pool thread that runs CheckTrustState, so handlers do not run on
        /// the thread that called StartCheckTrust.
        /// </summary>
        public event DeviceTrustConnectEventHandler OnDeviceTrustConnect;

        /// <summary>
        /// This block of fields is copied from DiagnosticsRelayService in SetDeviceDetailsInfo, and
        /// each LoadInfo run that reaches the diagnostics step overwrites it.
        /// </summary>
        public string disktype;
        public string diskfirwareVersion;
        public string diskChipID;
        public string diskVendorName;
        public string diskMarketingName;
        public string diskChipset;
        public int cyclcount;
        public string batterSeriNumber;
        public bool isCharging;
        public int currentCharge;
        public double batterLift;
        public DateTime productDate;
        public int nweek;
        public string profactory;
        public string ambientLight;
        public string distanceSensor;
        public string vibratorNumber;
        public string coverBoardNumber;
        public string mainboardSN;
        public string devicetype;
        public string wifiVendor;
        /// <summary>
        /// Disk figures in the units the disk_usage domain reports; InitDiskSize fills them, and
        /// SetDeviceDetailsInfo also writes totaldisk.
        /// </summary>
        private long usedDiskSize;
        private long totaldisk;
        private long totalDataCapacity;
        private long restoreAvailableDisk;
        private long dataReservedDisk;
        private long systemCapacityDisk;
        private long dataAvailableDisk;
        public string dotMatrix;
        public string infraredCamera;
        public string modelNumber;
        public string salesModel;
        public string salesArea;
        public string bluetoothAddress;
        public string cellularAddress;
        public string wifiAddress;
        public string wifiSeriNumber;
        public string frontCamera;
        public string rearCamera;
        public string screenSerialNumber;
        public string touchIDSerialNumber;
        public string imei2;
        /// <summary>
        /// Same 64 bits as uniqueChipID, reinterpreted as unsigned; the ECID setter can later
        /// change it without touching uniqueChipID or ecidHex.
        /// </summary>
        public ulong ecid;
        public string ecidHex;
        public string hardwarePlatform;
        public string firmwareVer;
        public string basebandVer;
        public string cpuArchitecture;
        /// <summary>
        /// 0, 1 or 2, decided in LoadInfo from the IMEI and SIM status keys.
        /// </summary>
        public int simcardcount;
        public bool simcardUseOne;
        public bool simcardUseTwo;
        public string simStatus;
        public string simTrayStatus;
        private SIMCardStatus simcardStatus;
        public string regionInfo;
        public bool openWifiConnect;
        public bool supportWifiSync;
        public bool supportWifiSyncLoaded;
        public bool backupWillEncryptChecked;
        public string buildVersion;
        public string deviceColorStr;
        public bool telephonyCapability;
        public string meid;
        public long uniqueChipID;
        public int boardId;
        public int chipId;
        public string phoneNumber;
        public string phoneNumber2;
        public DateTime deviceTime;
        public string timeZone;
        public string model;
        public string simpleModel;
        public string hardwareModel;
        /// <summary>
        /// Only a cache of the last Jailbreaked read; every read of the property queries the device
        /// again.
        /// </summary>
        private bool bJailbreaked;
        private bool bActivated;
        public string activationState;

        /// <summary>
        /// The two Colors and their names are set only when the device reports an enclosure color;
        /// otherwise the Colors stay Color.Empty and the names stay null.
        /// </summary>
        private Color deviceColor;
        private Color deviceEnclosureColor;
        private string panelColorStr;
        private string enclosureColorStr;

        #region 接口

        /// <summary>
        /// Create a new device instance from a uuid
        /// </summary>
        /// <param name="uuid"></param>
        public AMDevice(string uuid)
        {
            // On failure nothing else is assigned here, so uuid stays null and LoadInfo does not
            // run from the constructor.
            var result = LibMobileAPI.CreateiDevice(uuid, out devicehandle);
            if (result == idevice_error_t.IDEVICE_E_SUCCESS)
            {
                // Reads the native idevice_t struct the new handle points to, so its connection
                // fields can be kept on this object.
                var structdevice = (idevice_t)Marshal.PtrToStructure(this.devicehandle, typeof(idevice_t));
                this.uuid = uuid;
                this.conndata = structdevice.conn_data;
                this.conntype = structdevice.conn_type;
                this.devicemode = iOSDeviceMode.Normal;
                // LoadInfo runs synchronously on the calling thread, including the diagnostics
                // service round trips, so construction waits on the device.
                this.LoadInfo();
            }
        }

        /// <summary>
        /// Can run many times, because the lazy getters call it whenever their field is empty.
        /// Fields guarded by IsNullOrEmpty (salesArea, the three addresses, salesModel,
        /// mainboardSN) keep their first non-empty value, while the rest are overwritten on every
        /// run that gets past the default-domain dictionary.
        /// </summary>
        void LoadInfo()
        {
            #region 基础设备信息

            // The phone numbers and the raw enclosure color are read before the dictionary check
            // below, so they are refreshed even when the method returns early.
            this.phoneNumber = LibMobileAPI.AMDeviceCopyStrValue(this.Handle, string.Empty, "PhoneNumber");
            this.phoneNumber2 = LibMobileAPI.AMDeviceCopyStrValue(this.Handle, string.Empty, "PhoneNumber2");
            string DeviceEnclosureColorStr = LibMobileAPI.AMDeviceCopyStrValue(this.Handle, string.Empty, "DeviceEnclosureColor");

            object supportwifi = LibMobileAPI.AMDeviceCopyValue(this.Handle, "com.apple.mobile.wireless_lockdown",
                                                                "SupportsWifiSyncing");
            // supportWifiSyncLoaded stays false when the value is missing or not a bool,
            // which tells callers that supportWifiSync was never read.
            if (supportwifi is bool)
            {
                // The boxed bool prints as "True" or "False", so this text comparison turns it
                // back into a bool.
                if (string.Equals(supportwifi.ToString(), "True", StringComparison.InvariantCultureIgnoreCase))
                {
                    this.supportWifiSync = true;
                }
                else
                {
                    this.supportWifiSync = false;
                }
                supportWifiSyncLoaded = true;
            }

            // An empty domain asks for the default lockdown dictionary. When it is null the method
            // returns here, so no other field, the battery values or the diagnostics are touched
            // and earlier values stay.
            var dictionary = LibMobileAPI.AMDeviceCopyDicValue(this.Handle, string.Empty);
            if (dictionary == null)
            {
                return;
            }
          
            // These calls pass devicehandle directly, which is the same value that Handle returns.
            var batteryDic = LibMobileAPI.AMDeviceCopyDicValue(this.devicehandle, "com.apple.mobile.battery");
            var internationalDic = LibMobileAPI.AMDeviceCopyDicValue(this.devicehandle, "com.apple.international");
            // Language, locale and region are parsed before the try block below, so an exception
            // in the later parsing does not undo them.
            this.ParseLocalLanguage(internationalDic);
            var iTunesDic = LibMobileAPI.AMDeviceCopyDicValue(this.devicehandle, "com.apple.mobile.iTunes");

            if (dictionary.ContainsKey("TimeIntervalSince1970"))
            {
                // unixTime goes through TryGetDateLong and DateTimeFrom1970_8, while deviceTime
                // further down reads the same key as a double and goes through DateTimeFrom1970.
                this.unixTime = IOSUtils.DateTimeFrom1970_8(dictionary.TryGetDateLong("TimeIntervalSince1970"));
            }
            // Replaces the uuid passed to the constructor with the UniqueDeviceID the device
            // reports.
            this.uuid = dictionary.TryGetString("UniqueDeviceID");
            var version = dictionary.TryGetString("ProductVersion");
            try
            {
                // Version needs at least two components, so "15.4.1" parses, while "15" throws, is
                // logged, and leaves osversion null.
                if(!string.IsNullOrEmpty(version))
                    this.osversion = new Version(version);
            }
            catch(Exception ex)
            {
                Loger.WriteLine(string.Format("SmartDevice parse Version Exception:{0}", ex.StackTrace), LogerLevel.Error);
                this.osversion = null;
            }
            
            try
            {
                this.regionInfo = dictionary.TryGetValue("RegionInfo", string.Empty);
                this.productType = dictionary.TryGetValue("ProductType", string.Empty);
                this.deviceClass = dictionary.TryGetValue("DeviceClass", string.Empty);
                this.serialNumber = dictionary.TryGetValue("SerialNumber", string.Empty);
                this.deviceName = dictionary.TryGetValue("DeviceName", string.Empty);
                this.buildVersion = dictionary.TryGetValue("BuildVersion", string.Empty);
                this.deviceColorStr = dictionary.TryGetValue("DeviceColor", string.Empty);
                this.telephonyCapability = dictionary.TryGetValue("TelephonyCapability", false);
                this.imei = dictionary.TryGetValue("InternationalMobileEquipmentIdentity", string.Empty);
                this.meid = dictionary.TryGetValue("MobileEquipmentIdentifier", string.Empty);
                // A missing key gives 0L. For example, 0x1A2B gives ecid 6699 and ecidHex
                // "0000000000001A2B", because X16 pads to 16 uppercase hex digits.
                this.uniqueChipID = dictionary.TryGetValue("UniqueChipID", 0L);
                this.ecid = (ulong)this.uniqueChipID;
                this.ecidHex = this.uniqueChipID.ToString("X16");
                this.boardId = dictionary.TryGetValue("BoardId", 0);
                this.chipId = dictionary.TryGetValue("ChipID", 0);
                // The seconds value is read as a double and truncated to whole seconds by the cast
                // before it is converted.
                this.deviceTime = IOSUtils.DateTimeFrom1970((long)dictionary.TryGetValue("TimeIntervalSince1970", 0d));
                this.timeZone = dictionary.TryGetString("TimeZone", string.Empty);
                // model and devicetype both take the converter's result and simpleModel gets its
                // out value; devicetype can be overwritten later by the diagnostics step.
                devicetype = this.model = ProductTypeModelConverter.ModelFromProductType(this.productType, out simpleModel);
                this.imei2 = dictionary.TryGetString("InternationalMobileEquipmentIdentity2", string.Empty);
                this.hardwareModel = dictionary.TryGetString("HardwareModel", string.Empty);
                this.hardwarePlatform = dictionary.TryGetString("HardwarePlatform", string.Empty);
                this.firmwareVer = dictionary.TryGetString("FirmwareVersion", string.Empty);
                this.basebandVer = dictionary.TryGetString("BasebandVersion", string.Empty);
                this.cpuArchitecture = dictionary.TryGetString("CPUArchitecture", string.Empty);
                this.wifiSeriNumber = dictionary.TryGetString("WirelessBoardSerialNumber", string.Empty);
                // The sales area is derived from RegionInfo only while it is still empty, and the
                // SIM logic below depends on it.
                if (string.IsNullOrEmpty(this.salesArea))
                    this.salesArea = DeviceInfoData.GetSaleRegion(this.regionInfo);
                this.simcardcount = 1;
                // SIM1IsBootstrap is taken as the eSIM flag for the tray decision below and for
                // the two-IMEI case.
                var isESim = dictionary.TryGetValue("SIM1IsBootstrap", false);
                this.simStatus = dictionary.TryGetString("SIMStatus", string.Empty);
                this.simTrayStatus = dictionary.TryGetString("SIMTrayStatus", string.Empty);
                // First pass: a tray status naming an absent tray, or the eSIM flag, gives
                // ESIMCARD; any other non-empty tray status gives SIMCARD; no tray status gives
                // None.
                if (!string.IsNullOrEmpty(simTrayStatus))
                {
                    if (string.Equals(this.simTrayStatus, "kCTSIMSupportSIMTrayAbsent", StringComparison.InvariantCultureIgnoreCase) || isESim)
                    {
                        this.simcardStatus = SIMCardStatus.ESIMCARD;
                    }
                    else
                    {
                        this.simcardStatus = SIMCardStatus.SIMCARD;
                    }
                }
                else
                {
                    this.simcardStatus = SIMCardStatus.None;
                }

                // No IMEI, or neither SIM status reported, means no SIM support: the count drops
                // to 0 and any status set above is reset to None.
                if(string.IsNullOrEmpty(this.imei) || (string.IsNullOrEmpty(this.simStatus) && string.IsNullOrEmpty(this.simTrayStatus)))
                {
                    this.simcardcount = 0;
                    this.simcardStatus = SIMCardStatus.None;
                }
                else
                {
                    // A ready SIM with an absent tray counts as one SIM; the two literals differ
                    // only in case and the comparison ignores case.
                    if (string.Equals(this.simStatus, "kCTSimSupportSIMStatusReady", StringComparison.InvariantCultureIgnoreCase) &&
                        string.Equals(simTrayStatus, "kCTSimSupportSIMTrayAbsent",StringComparison.InvariantCultureIgnoreCase))
                    {
                        this.simcardcount = 1;
                    }
                    else
                    {
                        // A second IMEI means two slots. With SIMGID2 present, the per-slot
                        // embedded flags are recorded and the status from the first pass is kept;
                        // otherwise the eSIM flag chooses between ESIMANDSIMCARD and SIMCARD.
                        if (!string.IsNullOrEmpty(this.imei2))
                        {
                            this.simcardcount = 2;
                            if (dictionary.ContainsKey("SIMGID2"))
                            {
                                this.simcardUseOne = dictionary.TryGetValue("SIM1IsEmbedded", false);
                                this.simcardUseTwo = dictionary.TryGetValue("SIM2IsEmbedded", false);
                            }
                            else
                            {
                                if (isESim)
                                    this.simcardStatus = SIMCardStatus.ESIMANDSIMCARD;
                                else
                                    this.simcardStatus = SIMCardStatus.SIMCARD;
                            }
                        }
                    }
                    // For example, two slots, salesArea "US" and a first-pass status of SIMCARD
                    // becomes ESIMANDSIMCARD; a one-SIM device keeps the count of 1 set at the
                    // start.
                    if (this.simcardcount == 2 && string.Equals("US", this.salesArea, StringComparison.InvariantCultureIgnoreCase) &&
                        this.simcardStatus != SIMCardStatus.ESIMCARD)
                    {
                        this.simcardStatus = SIMCardStatus.ESIMANDSIMCARD;
                    }
                }

                this.activationState = dictionary.TryGetString("ActivationState", string.Empty);
                // Only the literal "Unactivated" counts as not activated, so a missing or empty
                // ActivationState is read as activated.
                if (string.Equals(this.activationState, "Unactivated", StringComparison.InvariantCultureIgnoreCase))
                {
                    this.bActivated = false;
                }
                else
                {
                    this.bActivated = true;
                }

                // The addresses are uppercased and filled only once; later LoadInfo runs keep the
                // first non-empty value.
                if (string.IsNullOrEmpty(this.bluetoothAddress)) this.bluetoothAddress = dictionary.TryGetString("BluetoothAddress", string.Empty).ToUpper();
                if (string.IsNullOrEmpty(this.cellularAddress)) this.cellularAddress = dictionary.TryGetString("EthernetAddress", string.Empty).ToUpper();
                if (string.IsNullOrEmpty(this.wifiAddress)) this.wifiAddress = dictionary.TryGetString("WiFiAddress", string.Empty).ToUpper();
                // salesModel and mainboardSN are taken from the dictionary only while they are
                // empty, but SetDeviceDetailsInfo later overwrites both with whatever the
                // diagnostics service reports, even an empty value.
                if (string.IsNullOrEmpty(this.salesModel)) this.salesModel = dictionary.TryGetString("ModelNumber", string.Empty);
                if (string.IsNullOrEmpty(this.mainboardSN)) this.mainboardSN = dictionary.TryGetString("MLBSerialNumber", string.Empty);

                try
                {
                    // Colors are parsed only when an enclosure color was reported; the panel color
                    // comes from the DeviceColor value read above.
                    if (!string.IsNullOrEmpty(DeviceEnclosureColorStr))
                    {
                        this.deviceColor = this.ColorFromProp(deviceColorStr, out panelColorStr);
                        this.deviceEnclosureColor = this.ColorFromProp(DeviceEnclosureColorStr, out enclosureColorStr, true);
                        // A white panel with an "unknown" enclosure gets the name "Silver", while
                        // the enclosure Color stays Color.Empty because ColorFromProp returns that
                        // for "unknown".
                        if (string.Equals(panelColorStr, "White", StringComparison.CurrentCultureIgnoreCase) &&
                            string.Equals("unknown", DeviceEnclosureColorStr, StringComparison.CurrentCultureIgnoreCase) &&
                            string.IsNullOrEmpty(enclosureColorStr))
                        {
                            enclosureColorStr = "Silver";
                        }
                    }
                }
                catch (Exception ex)
                {
                    Loger.WriteLine("Parse Color Exception:" + ex.ToString(), ex);
                }

                // The diagnostics run last and inside the outer try, so an exception anywhere
                // above skips them for this run.
                this.LoadDiagnosticsInfo();
            }
            catch (Exception ex)
            {
                Loger.WriteLine("Parse Verify data Exception: " + ex.ToString(), LogerLevel.Error);
            }
            // Battery values are parsed outside the outer try, so they are still read when the
            // verify-data parsing fails.
            if (batteryDic != null)
            {
                object val;
                if (batteryDic.TryGetValue("BatteryCurrentCapacity", out val))
                {
                    // The capacity is taken as text with a percent sign, so a value of 70 becomes
                    // "70%".
                    this.BatteryLevel = val.ToString() + "%";
                }
                if (batteryDic.TryGetValue("BatteryIsCharging", out val))
                {
                    this.BatteryStatus = (bool)val ? BatteryStatus.Charging : BatteryStatus.DisCharging;
                }
                // FullyCharged true overrides the charging state with Full; false leaves the
                // Charging or DisCharging value set just above.
                if (batteryDic.TryGetValue("FullyCharged", out val))
                {
                    this.BatteryStatus = (bool)val ? BatteryStatus.Full : this.BatteryStatus;
                }
            }
            #endregion 

        }

        /// <summary>
        /// Copies every diagnostics result onto this device without checking for empty values, so
        /// mainboardSN, devicetype, salesModel and totaldisk are replaced even when the service
        /// returned nothing for them.
        /// </summary>
        private void SetDeviceDetailsInfo(DiagnosticsRelayService service)
        {
            try
            {
                if (service != null)
                {
                    this.disktype = service.disktype;
                    this.diskfirwareVersion = service.diskfirwareVersion;
                    this.diskChipID = service.diskChipID;
                    this.diskVendorName = service.diskVendorName;
                    this.diskMarketingName = service.diskMarketingName;
                    this.diskChipset = service.diskChipset;
                    this.cyclcount = service.cyclcount;
                    this.isCharging = service.isCharging;
                    this.batterLift = service.batterLift;
                    this.batterSeriNumber = service.batterySerialNumber;
                    this.currentCharge = service.currentCharge;
                    this.profactory = service.profactory;
                    this.ambientLight = service.ambientLight;
                    this.distanceSensor = service.distanceSensor;
                    this.vibratorNumber = service.vibratorNumber;
                    this.coverBoardNumber = service.coverBoardNumber;
                    this.mainboardSN = service.mainboardSN;
                    this.devicetype = service.devicetype;
                    this.wifiVendor = service.wifiVendor;
                    // Once this writes a positive totaldisk, the TotalDisk getter no longer calls
                    // InitDiskSize.
                    this.totaldisk = service.totaldisk;
                    this.dotMatrix = service.dotMatrix;
                    this.infraredCamera = service.infraredCamera;
                    this.rearCamera = service.rearCamera;
                    this.frontCamera = service.frontCamera;
                    this.salesModel = service.salesModel;
                    this.modelNumber = service.modelNumber;
                    this.screenSerialNumber = service.screenSerialNumber;
                    this.touchIDSerialNumber = service.touchIDSerialNumber;
                }
            }
            catch(Exception ex)
            {
                Loger.WriteLine("SetDeviceDetailsInfo failed: ", ex);
            }
        }
        /// <summary>
        /// The using block disposes the relay service on every path. If Start fails, nothing is
        /// queried and no field changes.
        /// </summary>
        private void LoadDiagnosticsInfo()
        {
            try
            {
                using (DiagnosticsRelayService diagServ = new DiagnosticsRelayService(this))
                {
                    if (diagServ.Start())
                    {
                        // These queries fill the service's own fields, which SetDeviceDetailsInfo
                        // then copies, so the copy has to come after all of them.
                        diagServ.GetTouchIDSeriNumber();
                        diagServ.GetChargeInfo();
                        // GetASPStorageInfo is only tried when GetDiskInfo reports failure.
                        if (!diagServ.GetDiskInfo())
                        {
                            diagServ.GetASPStorageInfo();
                        }

                        diagServ.GetMobileGestaltInfo();
                        SetDeviceDetailsInfo(diagServ);
                    }
                }
            }
            catch(Exception ex)
            {
                Loger.WriteLine("LoadDiagnosticsInfo failed: ", ex);
            }
        }

        /// <summary>
        /// Replace the device handle.
        /// </summary>
        /// <param name="handle"></param>
        public void Reload(IntPtr handle)
        {
            // Only the handle is swapped; conndata, conntype and all cached device values stay as
            // they were until something calls LoadInfo again.
            this.devicehandle = handle;
        }

        public void StartCheckTrust()
        {
            try
            {
                if (!string.IsNullOrEmpty(this.UUID))
                {
                    // Devices reporting an iOS version below 7.0 count as trusted without pairing,
                    // and the short-circuit means Pair is not called for them. No event is raised
                    // on this path, even when trust is found at once.
                    HasTrusted = this.iOSVersion < new Version("7.0") || this.Pair();
                    if (!HasTrusted)
                    {
                        // The poll runs on a thread-pool thread and keeps going until trust is
                        // found or SetStopCheckTrustState(true) is called.
                        ThreadPool.QueueUserWorkItem(CheckTrustState);
                    }
                }
            }
            catch
            {
                // Any exception here, from the version or the pairing call, is taken as trusted
                // and starts no poll.
                HasTrusted = true;
            }
        }

        /// <summary>
        /// Setting true ends the poll at its next loop check; it also stops any later poll until
        /// false is set again.
        /// </summary>
        internal void SetStopCheckTrustState(bool bStop)
        {
            stopTrustState = bStop;
        }

        internal bool CheckTrust()
        {
            return HasTrusted;
        }

        /// <summary>
        /// Sleeps one second before each check, so the first pairing attempt comes one second after
        /// the poll starts. A subscriber can therefore see false once and then true once. An
        /// exception ends the loop with only a debug log and raises no further event.
        /// </summary>
        private void CheckTrustState(object o)
        {
            try
            {
                bool bNotTrust = false;
                // Recorded before the loop so CheckTrustFile has a start time to compare against.
                trustCheckStart = DateTime.Now;
                while (!this.HasTrusted && !stopTrustState)
                {
                    Thread.Sleep(1000);
                    if (!string.IsNullOrEmpty(this.UUID))
                    {
                        if (this.iOSVersion < new Version("7.0"))
                        {
                            this.HasTrusted = true;
                        }
                        else
                        {
                            // Trust needs both a successful Pair and the host pairing file; Pair
                            // returning false skips the file check through the short-circuit.
                            this.HasTrusted = this.Pair() && CheckTrustFile();
                        }
                        Loger.WriteLine("Trust is: " + this.HasTrusted.ToString(), LogerLevel.Debug);
                        // false is raised once, on the first poll that finds no trust.
                        if (this.OnDeviceTrustConnect != null && !bNotTrust && !this.HasTrusted)
                        {
                            bNotTrust = true;
                            this.OnDeviceTrustConnect(this, this.HasTrusted);
                        }
                    }
                }
                // Raised once after the loop when trust was reached. A stop request while untrusted
                // raises nothing here.
                if (this.OnDeviceTrustConnect != null && this.HasTrusted)
                {
                    this.OnDeviceTrustConnect(this, this.HasTrusted);
                }
            }
            catch(Exception ex) { Loger.WriteLine("CheckTrustState failed: " + ex.Message, LogerLevel.Debug); }

        }
        DateTime trustCheckStart;
        /// <summary>
        /// Returns false on any exception, for example a UUID that makes an invalid path.
        /// </summary>
        private bool CheckTrustFile()
        {
            try
            {
                // trustCheckStart is set when CheckTrustState starts, so this is true on any later
                // poll; the file looked for is the host pairing record under
                // CommonApplicationData\Apple\Lockdown, named after the UUID.
                if(DateTime.Now > trustCheckStart)
                {
                    string commonFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    commonFolder = Path.Combine(commonFolder, @"Apple\Lockdown");
                    // On a typical Windows install the path looks like
                    // C:\ProgramData\Apple\Lockdown\<UUID>.plist; File.Exists returns only true or
                    // false.
                    string filename = Path.Combine(commonFolder, this.UUID + ".plist");
                    return File.Exists(filename);
                }
            }
            catch 
            {
            }
            return false;
        }

        /// <summary>
        /// Connect to the device's lockdown port
        /// </summary>
        /// <returns></returns>
        public bool Connect()
        {
            // Stores the lockdown connection in connectionhandle; any result other than
            // IDEVICE_E_SUCCESS returns false and leaves whatever the native call wrote into the
            // handle.
            var cResult = LibMobileAPI.AMDConnected(devicehandle, 62078, out connectionhandle);
            return cResult == idevice_error_t.IDEVICE_E_SUCCESS;
        }
        public bool ValidatePair()
        {
            // True only for LOCKDOWN_E_SUCCESS; every other lockdown result counts as not
            // validated.
            return LibMobileAPI.AMDValidatePair(this.Handle) == lockdownd_error_t.LOCKDOWN_E_SUCCESS;
        }

        /// <summary>
        /// Only a denied pairing and a trust dialog that is still pending return false. Success,
        /// escrow-locked, password-protected and any other code return true. For example, while the
        /// user has not yet answered the trust prompt the result is pending, so CheckTrustState
        /// keeps polling.
        /// </summary>
        public bool Pair()
        {
            bool result = true;
            switch (LibMobileAPI.AMDPair(this.Handle))
            {
                case lockdownd_error_t.LOCKDOWN_E_SUCCESS:
                    break;
                case lockdownd_error_t.LOCKDOWN_E_USER_DENIED_PAIRING:
                    Loger.WriteLine("Need connect usb again", LogerLevel.Error);
                    result = false;
                    break;
                case lockdownd_error_t.LOCKDOWN_E_PAIRING_DIALOG_RESPONSE_PENDING:
                    Loger.WriteLine("Trust", LogerLevel.Error);
                    result = false;
                    break;
                case lockdownd_error_t.LOCKDOWN_E_ESCROW_LOCKED:
                    break;
                case lockdownd_error_t.LOCKDOWN_E_PASSWORD_PROTECTED:
                    Loger.WriteLine("Lock", LogerLevel.Error);
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Starting the backup2 service is used as the probe. If it starts, it is stopped at once
        /// and false is returned; any failure to start, whatever the cause, returns true.
        /// </summary>
        public bool CheckPasswordProtected()
        {
            bool bresult = true;
            IntPtr socket = IntPtr.Zero; 
            if(LibMobileAPI.AMDStartService(this.Handle, "com.apple.mobilebackup2", out socket) == idevice_error_t.IDEVICE_E_SUCCESS)
            {
                LibMobileAPI.AMDStopService(socket);
                bresult = false;
            }
            return bresult;
        }
        private void ParseLocalLanguage(NSDictionary internationalDic)
        {
            // A null dictionary leaves language, locale and region untouched, so the lazy getters
            // will call LoadInfo again.
            if (internationalDic != null)
            {
                language = internationalDic.TryGetValue("Language", string.Empty);
                locale = internationalDic.TryGetValue("Locale", string.Empty);
                // An empty locale leaves twoLetterRegionName as it was, which can be empty.
                if (!string.IsNullOrEmpty(locale))
                {
                    var regioninfo = string.Empty;
                    try
                    {
                        // The region is the text after the last '-' or '_': "zh-Hans_CN" gives
                        // "CN". A separator at position 0 is ignored.
                        int index = locale.LastIndexOfAny(new[] { '-', '_' });
                        if (index > 0)
                        {
                            regioninfo = locale.Substring(index + 1, locale.Length - index - 1);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    if (!string.IsNullOrEmpty(regioninfo))
                    {
                        try
                        {
                            // For example, "CN" gives "CN"; a name RegionInfo does not accept
                            // throws, is logged, and leaves twoLetterRegionName unchanged.
                            var rinfo = new RegionInfo(regioninfo);
                            if (rinfo != null)
                            {
                                twoLetterRegionName = rinfo.TwoLetterISORegionName;
                            }
                            else
                            {
                                twoLetterRegionName = regioninfo;
                            }
                        }
                        catch (Exception ex)
                        {
                            Loger.WriteLine("Parse RegionInfo Error: " + ex, LogerLevel.Error);
                        }
                    }
                    else
                    {
                        // A locale with no usable separator, such as "en", falls back to the host
                        // machine's current region, not a region reported by the device.
                        twoLetterRegionName = RegionInfo.CurrentRegion.TwoLetterISORegionName;
                    }
                }
            }
        }
        /// <summary>
        /// Null or empty input returns string.Empty, and input matching no family returns
        /// "unknown". Families are matched by lowercase substring in a fixed order, for example
        /// "iPhone12,1" reaches the iphone branch and becomes "iPhone 11".
        /// </summary>
        public static string GetDeiceType(string productType)
        {
            string deviceType = string.Empty;
            if (!string.IsNullOrEmpty(productType))
            {
                if (productType.ToLower().Contains("appletv"))
                {
                    deviceType = GetAppleTVType(productType);
                }
                else if (productType.ToLower().Contains("watch"))
                {
                    deviceType = GetWatchType(productType);
                }
                else if (productType.ToLower().Contains("ipad"))
                {
                    deviceType = GetiPadType(productType);
                }
                else if (productType.ToLower().Contains("iphone"))
                {
                    deviceType = GetiPhoneType(productType);
                }
                else if (productType.ToLower().Contains("ipod"))
                {
                    deviceType = GetiPodTouchType(productType);
                }
                else
                {
                    deviceType = "unknown";
                }
            }
            return deviceType;
        }

        private static string GetAppleTVType(string productType)
        {
            string retModel = string.Empty;
            // Input is lowercased and spaces are removed, so "AppleTV 3,2" becomes "appletv3,2"
            // and maps to "Apple TV3".
            string tempModel = productType.ToLower().Replace(" ", "");
            if (tempModel.Contains("appletv1"))
            {
                retModel = "Apple TV1";
            }
            else if (tempModel.Contains("appletv2"))
            {
                retModel = "Apple TV2";
            }
            else if (tempModel.Contains("appletv3"))
            {
                retModel = "Apple TV3";
            }
            else if (tempModel.Contains("appletv4"))
            {
                retModel = "Apple TV4";
            }
            else if (tempModel.Contains("appletv"))
            {
                retModel = "Apple TV";
            }
            return retModel;
        }

        /// <summary>
        /// Identifiers that match none of the listed tests, such as a later Watch family, fall
        /// through to the generic "Apple Watch".
        /// </summary>
        private static string GetWatchType(string productType)
        {
            string retModel = string.Empty;
            string tempModel = productType.ToLower().Replace(" ", "");
            // The Series 1 and Series 2 identifiers are tested before "watch2", which matches
            // every Watch2 identifier.
            if (tempModel.Contains("watch1"))
            {
                retModel = "Apple Watch";
            }
            else if (tempModel.Contains("watch2,3"))
            {
                retModel = "Apple Watch Series 1";
            }
            else if (tempModel.Contains("watch2,4"))
            {
                retModel = "Apple Watch Series 1";
            }
            else if (tempModel.Contains("watch2,6"))
            {
                retModel = "Apple Watch Series 2";
            }
            else if (tempModel.Contains("watch2,7"))
            {
                retModel = "Apple Watch Series 2";
            }
            else if (tempModel.Contains("watch2"))
            {
                retModel = "Apple Watch2";
            }
            else if (tempModel.Contains("watch3"))
            {
                retModel = "Apple Watch Series 3";
            }
            else if (tempModel.Contains("watch4"))
            {
                retModel = "Apple Watch Series 4";
            }
            else
            {
                retModel = "Apple Watch";
            }
            return retModel;
        }

        private static string GetiPadType(string productType)
        {
            string retModel = string.Empty;
            string tempModel = productType.ToLower().Replace(" ", "");
            // The comma matters: "ipad1," does not match "ipad11,1" or "ipad13,1", so those reach
            // their own branches further down.
            if (tempModel.Contains("ipad1,"))
            {
                retModel = "iPad";
            }
            else if (tempModel.Contains("ipad2,1") || tempModel.Contains("ipad2,2") || tempModel.Contains("ipad2,3")
                     || tempModel.Contains("ipad2,4"))
            {
                retModel = "iPad 2";
            }
            else if (tempModel.Contains("ipad2,5") || tempModel.Contains("ipad2,6") || tempModel.Contains("ipad2,7"))
            {
                retModel = "iPad mini";
            }
            else if (tempModel.Contains("ipad2"))
            {
                retModel = "iPad 2";
            }
            else if (tempModel.Contains("ipad3,1") || tempModel.Contains("ipad3,2") || tempModel.Contains("ipad3,3"))
            {
                retModel = "New iPad";
            }
            else if (tempModel.Contains("ipad3,4") || tempModel.Contains("ipad3,5") || tempModel.Contains("ipad3,6"))
            {
                retModel = "iPad with Retina display";
            }
            else if (tempModel.Contains("ipad3"))
            {
                retModel = "New iPad";
            }
            else if (tempModel.Contains("ipad4,1") || tempModel.Contains("ipad4,2") || tempModel.Contains("ipad4,3"))
            {
                retModel = "iPad Air";
            }
            else if (tempModel.Contains("ipad4,4") || tempModel.Contains("ipad4,5") || tempModel.Contains("ipad4,6"))
            {
                retModel = "iPad mini with Retina display";
            }
            else if (tempModel.Contains("ipad4,7") || tempModel.Contains("ipad4,8") || tempModel.Contains("ipad4,9"))
            {
                retModel = "iPad mini 3";
            }
            else if (tempModel.Contains("ipad4"))
            {
                retModel = "iPad Air";
            }
            else if (tempModel.Contains("ipad5,1") || tempModel.Contains("ipad5,2"))
            {
                retModel = "iPad mini 4";
            }
            else if (tempModel.Contains("ipad5,3") || tempModel.Contains("ipad5,4"))
            {
                retModel = "iPad Air 2";
            }
            else if (tempModel.Contains("ipad5"))
            {
                retModel = "iPad Air 2";
            }
            else if (tempModel.Contains("ipad6,3") || tempModel.Contains("ipad6,4") || tempModel.Contains("ipad6,7")
                     || tempModel.Contains("ipad6,8"))
            {
                retModel = "iPad Pro";
            }
            else if (tempModel.Contains("ipad6,11") || tempModel.Contains("ipad6,12"))
            {
                retModel = "iPad 5";
            }
            else if (tempModel.Contains("ipad6"))
            {
                retModel = "iPad Pro";
            }
            else if (tempModel.Contains("ipad7"))
            {
                retModel = "iPad Pro 2";
            }
            else if (tempModel.Contains("ipad8,9") || tempModel.Contains("ipad8,10"))
            {
                retModel = "iPad Pro (11-inch) (2nd generation)";
            }
            else if (tempModel.Contains("ipad8,11") || tempModel.Contains("ipad8,12"))
            {
                retModel = "iPad Pro (12.9-inch) (4th generation)";
            }
            else if (tempModel.Contains("ipad8,1") || tempModel.Contains("ipad8,2") || tempModel.Contains("ipad8,3") ||
                tempModel.Contains("ipad8,4"))
            {
                retModel = "iPad Pro (11-inch)";
            }
            else if (tempModel.Contains("ipad8,5") || tempModel.Contains("ipad8,6") || tempModel.Contains("ipad8,7") ||
                tempModel.Contains("ipad8,8"))
            {
                retModel = "iPad Pro (12.9-inch) (3rd generation)";
            }
            else if (tempModel.Contains("ipad11,1") || tempModel.Contains("ipad11,2"))
            {
                retModel = "iPad mini (5th generation)";
            }
            else if (tempModel.Contains("ipad11,3") || tempModel.Contains("ipad11,4"))
            {
                retModel = "iPad Air (3rd generation)";
            }
            else if (tempModel.Contains("ipad13,16"))
            {
                retModel = "iPad Air 5 (WiFi)";
            }
            else if (tempModel.Contains("ipad13,17"))
            {
                retModel = "iPad Air 5 (Cellular)";
            }
            else if (tempModel.Contains("ipad13,8") || tempModel.Contains("ipad13,9") || tempModel.Contains("ipad13,10") ||
                tempModel.Contains("ipad13,11"))
            {
                retModel = "iPad Pro (12.9-inch) (5th generation)";
            }
            else if (tempModel.Contains("ipad13,1") || tempModel.Contains("ipad13,2"))
            {
                retModel = "iPad Air (4th generation)";
            }
            else if (tempModel.Contains("ipad13,4") || tempModel.Contains("ipad13,5") || tempModel.Contains("ipad13,6") ||
                tempModel.Contains("ipad13,7"))
            {
                retModel = "iPad Pro (11-inch) (3rd generation)";
            }
            else if (tempModel.Contains("ipad14,1"))
            {
                retModel = "iPad Mini 6 (WiFi)";
            }
            else if (tempModel.Contains("ipad14,2"))
            {
                retModel = "iPad Mini 6 (Cellular)";
            }
            else
            {
                retModel = "iPad";
            }
            return retModel;
        }

        private static string GetiPhoneType(string productType)
        {
            string retModel = string.Empty;
            string tempModel = productType.ToLower().Replace(" ", "");
            if (tempModel.Contains("iphone1,1"))
            {
                retModel = "iPhone 1G";
            }
            else if (tempModel.Contains("iphone1,2"))
            {
                retModel = "iPhone 3G";
            }
            else if (tempModel.Contains("iphone2,1"))
            {
                retModel = "iPhone 3GS";
            }
            else if (tempModel.Contains("iphone3"))
            {
                retModel = "iPhone 4";
            }
            else if (tempModel.Contains("iphone4"))
            {
                retModel = "iPhone 4S";
            }
            else if (tempModel.Contains("iphone5,1") || tempModel.Contains("iphone5,2"))
            {
                retModel = "iPhone 5";
            }
            else if (tempModel.Contains("iphone5,3") || tempModel.Contains("iphone5,4"))
            {
                retModel = "iPhone 5c";
            }
            else if (tempModel.Contains("iphone6"))
            {
                retModel = "iPhone 5s";
            }
            else if (tempModel.Contains("iphone7,1"))
            {
                retModel = "iPhone 6 Plus";
            }
            else if (tempModel.Contains("iphone7,2"))
            {
                retModel = "iPhone 6";
            }
            else if (tempModel.Contains("iphone8,1"))
            {
                retModel = "iPhone 6s";
            }
            else if (tempModel.Contains("iphone8,2"))
            {
                retModel = "iPhone 6s Plus";
            }
            else if (tempModel.Contains("iphone8,3") || tempModel.Contains("iphone8,4"))
            {
                retModel = "iPhone SE";
            }
            else if (tempModel.Contains("iphone9,1") || tempModel.Contains("iphone9,3"))
            {
                retModel = "iPhone 7";
            }
            else if (tempModel.Contains("iphone9,2") || tempModel.Contains("iphone9,4"))
            {
                retModel = "iPhone 7 Plus";
            }
            else if (tempModel.Contains("iphone10,1"))
            {
                retModel = "iPhone 8";
            }
            else if (tempModel.Contains("iphone10,2"))
            {
                retModel = "iPhone 8 Plus";
            }
            else if (tempModel.Contains("iphone10,3"))
            {
                retModel = "iPhone X";
            }
            else if (tempModel.Contains("iphone11,2"))
            {
                retModel = "iPhone XS";
            }
            else if (tempModel.Contains("iphone11,6"))
            {
                retModel = "iPhone XS Max";
            }
            else if (tempModel.Contains("iphone11,8"))
            {
                retModel = "iPhone XR";
            }
            else if (tempModel.Contains("iphone12,1"))
            {
                retModel = "iPhone 11";
            }
            else if (tempModel.Contains("iphone12,3"))
            {
                retModel = "iPhone 11 Pro";
            }
            else if (tempModel.Contains("iphone12,5"))
            {
                retModel = "iPhone 11 Pro Max";
            }
            else if (tempModel.Contains("iphone12,8"))
            {
                retModel = "iPhone SE (2nd generation)";
            }
            else if (tempModel.Contains("iphone13,1"))
            {
                retModel = "iPhone 12 mini";
            }
            else if (tempModel.Contains("iphone13,2"))
            {
                retModel = "iPhone 12";
            }
            else if (tempModel.Contains("iphone13,3"))
            {
                retModel = "iPhone 12 Pro";
            }
            else if (tempModel.Contains("iphone13,4"))
            {
                retModel = "iPhone 12 Pro Max";
            }
            else if (tempModel.Contains("iphone14,2"))
            {
                retModel = "iPhone 13 Pro";
            }
            else if (tempModel.Contains("iphone14,3"))
            {
                retModel = "iPhone 13 Pro Max";
            }
            else if (tempModel.Contains("iphone14,4"))
            {
                retModel = "iPhone 13 mini";
            }
            else if (tempModel.Contains("iphone14,5"))
            {
                retModel = "iPhone 13";
            }
            else if (tempModel.Contains("iphone14,6"))
            {
                retModel = "iPhone SE (3rd generation)";
            }
            else
            {
                retModel = "iPhone";
            }
            return retModel;
        }

        private static string GetiPodTouchType(string productType)
        {
            string retModel = string.Empty;
            string tempModel = productType.ToLower().Replace(" ", "");
            if (tempModel.Contains("ipod1,1"))
            {
                retModel = "iPod touch";
            }
            else if (tempModel.Contains("ipod2,1"))
            {
                retModel = "iPod touch 2G";
            }
            else if (tempModel.Contains("ipod3,1"))
            {
                retModel = "iPod touch 3G";
            }
            else if (tempModel.Contains("ipod4,1"))
            {
                retModel = "iPod touch 4G";
            }
            else if (tempModel.Contains("ipod5,1"))
            {
                retModel = "iPod touch 5G";
            }
            else if (tempModel.Contains("ipod6,1") || tempModel.Contains("ipod7,1"))
            {
                retModel = "iPod touch 6G";
            }
            else if (tempModel.Contains("ipod9,1"))
            {
                retModel = "iPod touch 7G";
            }
            else
            {
                retModel = "iPod touch";
            }
            return retModel;
        }

        /// <summary>
        /// Get a lockdown domain Plist dictionary value
        /// </summary>
        /// <returns></returns>
        public NSDictionary GetCopyDicValue(string domain)
        {
            // Unlike the calls in LoadInfo, this does not check for a null result; callers get
            // whatever the native call returns.
            return LibMobileAPI.AMDeviceCopyDicValue(this.devicehandle, domain);
        }

        public object GetValue(string domain, string key)
        {
            return LibMobileAPI.AMDeviceCopyValue(this.devicehandle, domain, key);
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// Reads the disk_usage domain, where missing keys give 0. Used space is total minus
        /// available data, so 64,000,000,000 total and 20,000,000,000 available give 44,000,000,000
        /// used. Any exception is logged and leaves the fields as they were, so the getters will
        /// try again on their next read while their value is 0.
        /// </summary>
        private void InitDiskSize()
        {
            try
            {
                var diskdic = this.GetCopyDicValue("com.apple.disk_usage");
                this.totaldisk = diskdic.TryGetValue("TotalDiskCapacity", 0L);
                this.systemCapacityDisk = diskdic.TryGetValue("TotalSystemCapacity", 0L);
                this.dataAvailableDisk = diskdic.TryGetValue("TotalDataAvailable", 0L);
                this.totalDataCapacity = diskdic.TryGetValue("TotalDataCapacity", 0L);

                this.restoreAvailableDisk = diskdic.TryGetValue("AmountRestoreAvailable", 0L);
                this.dataReservedDisk = diskdic.TryGetValue("AmountDataReserved", 0L);

                this.usedDiskSize = totaldisk - this.dataAvailableDisk;
            }
            catch (Exception ex)
            {
                Loger.WriteLine("InitDiskSize failed is : " + ex.Message, LogerLevel.Error);
            }
        }
        /// <summary>
        /// Maps a reported color value (a digit code, a hex string, "white" or "iPodShinyMetal") to
        /// a Color and a name. Enclosure lookups pick per-productType variants. A case either
        /// returns a fixed Color at once, or rewrites str to a hex value and breaks so FromHtml
        /// parses it. An unmatched value goes straight to FromHtml with an empty name.
        /// </summary>
        private Color ColorFromProp(string prop, out string colorname, bool bEnclosure = false)
        {
            if (bEnclosure)
            {
                Loger.WriteLine(productType + " ==========get device enclosure color is: " + prop, LogerLevel.Debug);
            }
            else
            {
                Loger.WriteLine(productType + " ==========get device  devic color is: " + prop, LogerLevel.Debug);
            }
            colorname = string.Empty;
            Color color = Color.Empty;
            string str = prop;
            // This "unknown" test is case-sensitive, unlike the one in LoadInfo; empty or
            // "unknown" returns Color.Empty with an empty name.
            if (!string.IsNullOrEmpty(str) && !string.Equals(str,"unknown"))
            {
                try
                {
                    switch (str)
                    {
                        case "1":
                        case "#3b3b3c":
                        case "#b4b5b9":
                        case "#b9b7ba":
                        case "#99989b":
                        case "#272728":
                            // The first three enclosure branches only rewrite str and the name and
                            // then leave the switch to the FromHtml call; the later branches
                            // return a fixed Color directly.
                            if (bEnclosure && (string.Equals(productType, "iPhone14,4", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone14,5", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone14,6", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone14,7", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone14,8", StringComparison.InvariantCultureIgnoreCase)))
                            {
                                str = "#000E34";
                                colorname = "Midnight";
                            }
                            else if (bEnclosure && (string.Equals(productType, "iPhone16,1", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone16,2", StringComparison.InvariantCultureIgnoreCase)))
                            {
                                str = "#3B3B3C";
                                colorname = "Black Titanium";
                            }
                            else if (bEnclosure && (string.Equals(productType, "iPhone15,2", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone15,3", StringComparison.InvariantCultureIgnoreCase) || 
                                string.Equals(productType,"iPhone12,3",StringComparison.InvariantCultureIgnoreCase)))
                            {
                                str = "#505150";
                                colorname = "Space Black";
                            }
                            else if (bEnclosure && ((!string.IsNullOrEmpty(productType) && productType.Contains("iPad2")) || productType.Contains("iPad3")))
                            {
                                colorname = "Black";
                                return Color.Black;
                            }
                            else if (bEnclosure && (string.Equals(productType, "iPhone7,1", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone6,2", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone7,2", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone8,1", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone8,2", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone8,3", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone8,4", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone10,1", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone10,2", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone10,3", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone10,4", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone10,5", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone10,6", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone11,6", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone11,2", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone12,5", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone12,3", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPad13,1", StringComparison.InvariantCultureIgnoreCase) ||
                                (!string.IsNullOrEmpty(productType) && productType.Contains("iPad"))))
                            {
                                colorname = "Space Gray";
                                return Color.Gray;
                            }
                            else
                            {
                                colorname = "Black";
                                return Color.Black;
                            }
                            break;
                        case "2":
                        case "#c8caca":
                        case "#e1e4e3":
                        case "#e4e7e8":
                        case "#dadcdb":
                        case "#d7d9d8":
                        case "white":
                            if (bEnclosure && (string.Equals(productType, "iPhone14,8", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone14,7", StringComparison.InvariantCultureIgnoreCase)))
                            {

                                str = "#F8F9EC";
                                colorname = "Starlight";
                            }
                            else if (bEnclosure && (string.Equals(productType, "iphone16,1", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone16,2", StringComparison.InvariantCultureIgnoreCase)))
                            {
                                colorname = "White Titanium";
                                str = "#447792";
                            }
                            else if (bEnclosure && ((!string.IsNullOrEmpty(productType) && productType.Contains("iPad2")) || productType.Contains("iPad3")))
                            {
                                colorname = "White";
                                return Color.White;
                            }
                            else if (this.IsSilverProduct(bEnclosure))
                            {
                                colorname = "Silver";
                                return Color.Silver;
                            }
                            else
                            {
                                colorname = "White";
                                return Color.White;
                            }
                            break;
                        // Gold is returned for these codes whatever the product or side.
                        case "3":
                        case "#e1ccb5":
                            colorname = "Gold";
                            return Color.Gold;
                        case "4":
                        case "#e5bdb5":
                        case "#d6c8b9":
                            // The listed enclosures get Gold, the two iPhone15 enclosures get the
                            // name Pink with a rewritten hex, and everything else, panels
                            // included, gets Rose Gold through FromHtml.
                            if (bEnclosure && (string.Equals(productType, "iPhone7,1", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone7,2", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone8,1", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone8,2", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone8,3", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone8,4", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone11,6", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone11,2", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone9,1", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone9,2", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone9,3", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone9,4", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone10,1", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone10,4", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone13,3", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone13,4", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone12,5", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone12,3", StringComparison.InvariantCultureIgnoreCase)))
                            {
                                colorname = "Gold";
                                return Color.Gold;
                            }
                            else if (bEnclosure && (string.Equals(productType, "iPhone15,4", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone15,5", StringComparison.InvariantCultureIgnoreCase)))
                            {
                                colorname = "Pink";
                                str = "#42474D";
                            }
                            else
                            {
                                colorname = "Rose Gold";
                                str = "#e4c1b9";
                            }
                            break;
                        case "5":
                            if (bEnclosure && (string.Equals(productType, "iPhone16,1", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone16,2", StringComparison.InvariantCultureIgnoreCase)))
                            {
                                colorname = "Natural Titanium";
                                str = "#FBF7F4";
                            }
                            else
                            {
                                colorname = "Jet Black";
                                str = "#0E0E10";
                            }
                            break;
                        case "7":
                            if (bEnclosure && (string.Equals(productType, "iPhone15,4", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone15,5", StringComparison.InvariantCultureIgnoreCase)))
                            {
                                colorname = "Yellow";
                                str = "#447792";
                            }
                            else
                            {
                                colorname = "Yellow";
                                return Color.Yellow;
                            }
                            break;
                        // Only the iPhone11,8 enclosure gets Coral among enclosures; any other
                        // enclosure with this code gets Space Gray, and panels always get Coral.
                        case "8":
                            if (bEnclosure && string.Equals(productType, "iPhone11,8", StringComparison.InvariantCultureIgnoreCase))
                            {
                                colorname = "Coral";
                                return Color.Coral;
                            }
                            else if (bEnclosure)
                            {
                                colorname = "Space Gray";
                                return Color.Gray;
                            }
                            colorname = "Coral";
                            return Color.Coral;
                        // Three enclosure families get their own names and hex values parsed by
                        // FromHtml; every other device and every panel gets plain Blue.
                        case "9":
                            if (bEnclosure && (string.Equals(productType, "iphone16,1", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone16,2", StringComparison.InvariantCultureIgnoreCase)))
                            {
                                colorname = "Blue Titanium";
                                str = "#42474D";
                            }
                            else if (bEnclosure && (string.Equals(productType, "iphone14,3", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone14,2", StringComparison.InvariantCultureIgnoreCase)))
                            {
                                colorname = "Sierra Blue";
                                str = "#BFDAF7";
                            }
                            else if (bEnclosure && (string.Equals(productType, "iphone13,3", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone13,4", StringComparison.InvariantCultureIgnoreCase)))
                            {
                                colorname = "Pacific Blue";
                                str = "#1ca9c9";
                            }
                            else
                            {
                                colorname = "Blue";
                                return Color.Blue;
                            }
                            break;
                        case "17":
                            if (bEnclosure && (string.Equals(productType, "iphone15,3", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone15,2", StringComparison.InvariantCultureIgnoreCase)))
                            {
                                colorname = "Deep Purple";
                                str = "#570861";
                            }
                            else
                            {
                                colorname = "Purple";
                                return Color.Purple;
                            }
                            break;
                        // Four enclosure families each get their own name and hex value; all other
                        // cases return plain Green.
                        case "18":
                            if (bEnclosure && (string.Equals(productType, "iPhone15,4", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone15,5", StringComparison.InvariantCultureIgnoreCase)))
                            {
                                colorname = "Green";
                                str = "#FF888C";
                            }
                            else if (bEnclosure && (string.Equals(productType, "iPhone12,3", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone12,5", StringComparison.InvariantCultureIgnoreCase)))
                            {
                                colorname = "Midnight Green";
                                str = "#28372A";
                            }
                            else if (bEnclosure && (string.Equals(productType, "iPhone13,3", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone13,4", StringComparison.InvariantCultureIgnoreCase)))
                            {
                                colorname = "Graphite";
                                str = "#41424C";
                            }
                            else if (bEnclosure && (string.Equals(productType, "iPhone14,3", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone14,2", StringComparison.InvariantCultureIgnoreCase)))
                            {
                                colorname = "Alpine Green";
                                str = "#005c4c";
                            }
                            else
                            {
                                colorname = "Green";
                                return Color.Green;
                            }
                            break;
                        case "iPodShinyMetal":
                            colorname = "Silver";
                            return Color.Silver;
                        case "#faf189":
                            colorname = "Yellow";
                            return Color.Yellow;
                        case "#e75090":
                            colorname = "Pink";
                            return Color.Pink;
                    }
                    // Reached after a break that rewrote str, or when no case matched. A string
                    // FromHtml cannot parse throws, is logged, and leaves Color.Empty, with
                    // colorname as the case set it.
                    color = ColorTranslator.FromHtml(str);
                }
                catch (Exception ex)
                {
                    Loger.WriteLine(string.Format("Parse Device EnclosureColor ({0}) error:", str), ex);
                }
            }
            return color;
        }

        /// <summary>
        /// True only for enclosure lookups: listed product types, any product type containing
        /// "iPad", or listed modelNumber values. modelNumber is set only by SetDeviceDetailsInfo,
        /// which LoadInfo reaches after parsing colors. On the first load only the productType
        /// tests can match, and later LoadInfo runs also see the diagnostics value.
        /// </summary>
        private bool IsSilverProduct(bool bEnclosure)
        {
            if(bEnclosure && (string.Equals(productType, "iPhone7,1", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone7,2", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone8,1", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone8,2", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone8,3", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone8,4", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone9,1", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone9,2", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone9,3", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone9,4", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone10,2", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone10,3", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone10,5", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone10,6", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone14,2", StringComparison.InvariantCultureIgnoreCase) || 
                                string.Equals(productType,"iPhone14,3",StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType, "iPhone15,2", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(productType, "iPhone15,3", StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals("A1652", modelNumber, StringComparison.InvariantCultureIgnoreCase) || string.Equals("A1584", modelNumber, StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals("A1674", modelNumber, StringComparison.InvariantCultureIgnoreCase) || string.Equals("A1675", modelNumber, StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals("A1822", modelNumber, StringComparison.InvariantCultureIgnoreCase) || string.Equals("A1823", modelNumber, StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals("A1709", modelNumber, StringComparison.InvariantCultureIgnoreCase) || string.Equals("A1701", modelNumber, StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals("A1821", modelNumber, StringComparison.InvariantCultureIgnoreCase) ||
                                (!string.IsNullOrEmpty(productType) && productType.Contains("iPad")) ||
                                string.Equals("A1852", modelNumber, StringComparison.InvariantCultureIgnoreCase) || string.Equals("A1671", modelNumber, StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals("A1670", modelNumber, StringComparison.InvariantCultureIgnoreCase) || string.Equals("A1893", modelNumber, StringComparison.InvariantCultureIgnoreCase) ||
                                (!string.IsNullOrEmpty(productType) && productType.Contains("iPad4")) ||
                                (!string.IsNullOrEmpty(productType) && productType.Contains("iPad5")) ||
                                string.Equals(productType, "iPad1,1", StringComparison.InvariantCultureIgnoreCase) || string.Equals(productType,"iPad2,5",StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals("A1954", modelNumber, StringComparison.InvariantCultureIgnoreCase) || string.Equals("A1934", modelNumber, StringComparison.InvariantCultureIgnoreCase) || string.Equals("A1979", modelNumber, StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals("A1980", modelNumber, StringComparison.InvariantCultureIgnoreCase) || string.Equals("A1895", modelNumber, StringComparison.InvariantCultureIgnoreCase) || string.Equals("A1983", modelNumber, StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals("A1876", modelNumber, StringComparison.InvariantCultureIgnoreCase)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts the installation proxy and looks up the four listed bundle identifiers. The
        /// result is true when the LookupResult dictionary has any of them as a key; a failed
        /// start, a failed lookup, a missing result or an exception all give false. The service is
        /// disposed by the using block.
        /// </summary>
        private bool IsJailbreaked()
        {
            bool bresult = false;
            try
            {
                using (var installService = new APP.InstallationProxyService(this))
                {
                    var apps = new[] { "com.saurik.Cydia", "io.pangu.loader", "org.coolstar.SileoStore", "kjc.loader" };
                    NSDictionary dic;
                    if (installService.Start() && installService.LookupApps(apps, out dic))
                    {
                        if (dic != null)
                        {
                            var appDics = dic.TryGetDict("LookupResult", (NSDictionary)null);
                            if (appDics != null && appDics.Count > 0)
                            {
                                foreach (var app in apps)
                                {
                                    if (appDics.ContainsKey(app))
                                    {
                                        bresult = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("IsJailbreaked failed: ", ex);
                bresult = false;
            }
            return bresult;
        }

        private bool IsBackupEncrypted()
        {
            bool bresult = false;
            object willEncrypt;
            try
            {
                // The text comparison ignores case, so a boxed bool True matches "true". A null
                // value makes ToString throw, and the catch then returns false.
                willEncrypt = LibMobileAPI.AMDeviceCopyValue(this.Handle, "com.apple.mobile.backup", "WillEncrypt");
                bresult = string.Equals(willEncrypt.ToString(), "true", StringComparison.InvariantCultureIgnoreCase);
            }
            catch (Exception ex)
            {
                Loger.WriteLine("IsBackupEncrypted failed ;" + ex.Message, LogerLevel.Error);
                bresult = false;
            }
            return bresult;
        }

        private bool IsFindMyiPhone()
        {
            bool bresult = false;
            try
            {
                // Same text test as the backup check; the raw value is logged at Error level on
                // every call, and a null value falls into the catch as false.
                object obj = LibMobileAPI.AMDeviceCopyValue(this.Handle, "com.apple.fmip", "IsAssociated");
                bresult = string.Equals(obj.ToString(), "true", StringComparison.InvariantCultureIgnoreCase);
                Loger.WriteLine("IsFindMyiPhone First：" + obj, LogerLevel.Error);
            }
            catch(Exception ex)
            {
                Loger.WriteLine("IsFindMyiPhone failed is : " + ex.Message, LogerLevel.Error);
                bresult = false;
            }
            return bresult;
        }
        #endregion

        #region 公开方法
        /// <summary>
        /// Every read starts an installation-proxy session on the device, so reading it in a loop
        /// costs a service round trip each time.
        /// </summary>
        public bool Jailbreaked
        {
            get
            {
                bJailbreaked = IsJailbreaked();
                return bJailbreaked;
            }
        }

        public bool Activated
        {
            get
            {
                // Reading UUID already calls LoadInfo when uuid is empty; bActivated is then
                // whatever the last full LoadInfo run decided.
                if(string.IsNullOrEmpty(this.UUID))
                {
                    LoadInfo();
                }
                return bActivated;
            }
        }

        /// <summary>
        /// Color.Empty until LoadInfo has parsed an enclosure color; the matching name comes from
        /// DeviceColorStrName.
        /// </summary>
        public System.Drawing.Color DeviceColor
        {
            get
            {
                return this.deviceColor;
            }
        }

        public string DeviceColorStrName
        {
            get
            {
                return this.panelColorStr;
            }
        }
        public Color DeviceEnclosureColor
        {
            get
            {
                return this.deviceEnclosureColor;
            }
        }

        public string EnclosureColorStrName
        {
            get
            {
                return this.enclosureColorStr;
            }
        }

        public ulong ECID
        {
            get { return this.ecid; }
            // Changes only ecid; uniqueChipID and ecidHex keep the values read from the device.
            set { this.ecid = value; }
        }


        public iOSDeviceMode iPhoneMode
        {
            get { return this.devicemode; }
            set { this.devicemode = value; }

        }

        /// <summary>
        /// Queried from the device on every read; nothing is cached.
        /// </summary>
        public bool FindMyiPhone
        {
            get
            {
                return this.IsFindMyiPhone();
            }
        }

        public string Language
        {
            get 
            {
                // An empty value triggers a full LoadInfo, diagnostics included; if the device
                // keeps returning no language, every read reloads.
                if (string.IsNullOrEmpty(this.language))
                {
                    this.LoadInfo();
                }
                return this.language; 
            }
        }

        public string Locale
        {
            get 
            {
                if (string.IsNullOrEmpty(this.locale))
                {
                    this.LoadInfo();
                }
                return this.locale; 
            }
        }

        public string TwoLetterRegionName
        {
            get 
            {
                // Stays empty when the locale is empty, so each read of an empty region runs
                // LoadInfo again.
                if (string.IsNullOrEmpty(this.twoLetterRegionName))
                {
                    this.LoadInfo();
                }
                return this.twoLetterRegionName; 
            }
        }

        public bool IsBackupEncrypt
        {
            // Asks the device on every read, and any failure reads as false.
            get { return IsBackupEncrypted(); }
        }

        public string DeviceClass
        {
            get
            {
                if (string.IsNullOrEmpty(this.deviceClass))
                {
                    LoadInfo();
                }

                return this.deviceClass;
            }
        }

        public string IMEI
        {
            get
            {
                if (string.IsNullOrEmpty(this.imei))
                {
                    LoadInfo();
                }

                return this.imei;
            }
        }

        public long SystemDiskSize
        {
            get
            {
                // A zero or negative value reruns InitDiskSize, which refreshes every disk field
                // at once, not just this one.
                if (this.systemCapacityDisk <= 0)
                {
                    this.InitDiskSize();
                }

                return this.systemCapacityDisk;
            }
        }

        public long UsedDisk
        {
            get { 
                // The used size is only computed by InitDiskSize, so it is 0 until one of the disk
                // getters has run it successfully.
                if (this.usedDiskSize <= 0) 
                { 
                    this.InitDiskSize(); 
                } 
                return this.usedDiskSize; 
            }
        }

        /// <summary>
        /// 设备内存大小
        /// </summary>
        public long TotalDisk
        {
            get
            {
                // totaldisk can already hold the diagnostics value from SetDeviceDetailsInfo;
                // InitDiskSize then runs only if that value is not positive.
                if (this.totaldisk <= 0)
                {
                    this.InitDiskSize();
                }

                return this.totaldisk;
            }
        }

        public long AvailableDisk
        {
            get
            {
                if (this.dataAvailableDisk <= 0)
                {
                    this.InitDiskSize();
                }

                return this.dataAvailableDisk;
            }
        }

        /// <summary>
        /// 5A345 or 5A320
        /// </summary>
        public string BuiltVersion
        {
            get
            {
                // Backed by buildVersion, read from the BuildVersion key; the builtVer field is
                // not used here.
                if (string.IsNullOrEmpty(this.buildVersion))
                {
                    LoadInfo();
                }

                return this.buildVersion;
            }
        }

        public string DeviceType
        {
            get
            {
                // The value first comes from ProductTypeModelConverter and is then replaced by the
                // diagnostics value if that step ran.
                if (string.IsNullOrEmpty(this.devicetype))
                {
                    LoadInfo();
                }

                return this.devicetype;
            }
        }

        public string DeviceName
        {
            get
            {
                if (string.IsNullOrEmpty(this.deviceName))
                {
                    LoadInfo();
                }

                return this.deviceName;
            }
        }

        public string ProductType
        {
            get
            {
                if (string.IsNullOrEmpty(this.productType))
                {
                    LoadInfo();
                }

                return this.productType;
            }
        }

        public string SerialNumber
        {
            get
            {
                if (string.IsNullOrEmpty(this.serialNumber))
                {
                    LoadInfo();
                }

                return this.serialNumber;
            }
        }

        /// <summary>
        /// 手机的电池电量 70%
        /// </summary>
        public string BatteryLevel
        {
            get
            {
                // Filled from the battery domain on each LoadInfo run; the setter is how LoadInfo
                // stores the "70%"-style text.
                if (string.IsNullOrEmpty(this.batteryLevel))
                {
                    LoadInfo();
                }

                return this.batteryLevel;
            }
            set { this.batteryLevel = value; }
        }

        public BatteryStatus BatteryStatus
        {
            // LoadInfo sets Charging, DisCharging or Full from the battery domain; the default
            // enum value remains when neither key is present.
            get { return this.batteryStatus; }
            set { this.batteryStatus = value; }
        }

        public IntPtr Handle
        {
            get
            {
                // The raw native pointer, shared with every LibMobileAPI call; Reload swaps it
                // without refreshing any cached value.
                return this.devicehandle;
            }
        }

        public string UUID
        {
            get
            {
                // Loads lazily, and LoadInfo replaces the constructor's uuid with the
                // device-reported UniqueDeviceID.
                if (string.IsNullOrEmpty(this.uuid))
                {
                    this.LoadInfo();
                }

                return this.uuid;
            }
        }

        public Version iOSVersion
        {
            get
            {
                // A version that failed to parse stays null, so every read of an unparsable
                // version runs LoadInfo again and still returns null.
                if (this.osversion == null)
                {
                    LoadInfo();
                }

                return this.osversion;
            }
        }

        
        #endregion
    }
}
