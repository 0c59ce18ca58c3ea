/*
 * Collects hardware, battery and storage details from an iOS device through the diagnostics relay
 * service and keeps them in public fields for callers to read. Each public Get method sends one
 * XML property-list request and then reads exactly one reply through ParseRecvResult or
 * ParseTouchIDRecvResult, so requests and replies stay paired one to one. Replies are sorted by
 * ParseDiagnosticsDict into the MobileGestalt, charge and disk parsers. All parsers write into the
 * same fields, so values gathered by earlier calls stay until a later reply overwrites them, and
 * the order of calls decides which source wins for fields filled by more than one parser.
 */
using System;
using System.Text;
using ComHelper.DataType;

using ComHelper;

namespace iOSDeviceManager.Connect
{
    class DiagnosticsRelayService : Service
    {
        /// <summary>
        /// Passed to the base service and otherwise read only to check the device's own
        /// wifiSeriNumber before the wireless board serial is taken from MobileGestalt.
        /// </summary>
        AMDevice device;
        public DateTime productDate; //生部日期
        public string profactory; //厂家
        public string ambientLight; //环境光传感器
        public string distanceSensor;//距离传感器
        public string vibratorNumber;//马达
        public string coverBoardNumber;//底壳
        public string mainboardSN;
        public string devicetype;//机型
        public string wifiVendor;//wifi
        /// <summary>
        /// Filled from DiskUsage/TotalDiskCapacity in the MobileGestalt reply; stays 0 when that
        /// entry is missing.
        /// </summary>
        public long totaldisk;//总大小
        public string dotMatrix;//点阵编号
        public string infraredCamera;//红外镜头
        public string frontCamera;//前摄编号
        public string rearCamera;//后摄
        public string screenSerialNumber;//屏幕编号
        public string touchIDSerialNumber;//指纹
        public string modelNumber;//型号

        public string salesModel;//销售型号编号
        public string wifiSeriNumber;//射频板序列号
        public bool personalHotspot;//个人热点

        public string disktype;//硬盘类型
        public string diskfirwareVersion;
        public string diskChipID;
        public string diskVendorName;
        public string diskMarketingName;
        public string diskChipset;
        public string batterySerialNumber;//电池序列号
        public bool isCharging;//是否处于充电状态
        /// <summary>
        /// Clamped by ParseChargeDict so it never exceeds 100.
        /// </summary>
        public int currentCharge;//current charge capacity

        public DateTime batteryDate; //电池生产日期
        public int batterDesignCapacity;//ok
        public int batterCurrentCapacity;//ok
        public string batteryManufacturer; //电池生产厂家
        public int instantAmperage;
        public double temperature;//ok
        public double bootVoltage;//ok
        public double instantVoltage; //ok
        public int cyclcount; //ok
        public DateTime lastRebootTime;//ok
        /// <summary>
        /// Ratio of current to design capacity between 0 and 1, computed at the end of
        /// ParseChargeDict.
        /// </summary>
        public double batterLift;


        /// <summary>
        /// The string is the lockdown service name the base class opens for this device.
        /// </summary>
        public DiagnosticsRelayService(AMDevice device) : base(device, "com.apple.mobile.diagnostics_relay")
        {
            this.device = device;
        }


        /// <summary>
        /// Calls Stop when the garbage collector finalizes the object, in case the caller never
        /// did.
        /// </summary>
        ~DiagnosticsRelayService()
        {
            Stop();
        }

        /// <summary>
        /// Reads one reply and accepts it only if its Status is "Success" and it carries a
        /// Diagnostics dictionary, which is then parsed into the fields. A failed receive, a null
        /// reply, another status, a missing Diagnostics entry or any exception all give false;
        /// exceptions are logged, not rethrown.
        /// </summary>
        private bool ParseRecvResult()
        {
            bool bRet = false;
            try
            {
                NSDictionary dicRecv;
                if (ReceivePacket(out dicRecv))
                {
                    bRet = dicRecv != null && dicRecv.TryGetString("Status") == "Success";
                    if (bRet)
                    {
                        NSDictionary dicDiagnostics = dicRecv.TryGetDict("Diagnostics");
                        if (dicDiagnostics != null)
                        {
                            ParseDiagnosticsDict(dicDiagnostics);
                            // Success means the reply was accepted, not that any particular field
                            // was found, since the parsers skip missing keys.
                            bRet = true;
                        }
                        else
                        {
                            bRet = false;
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                ComHelper.Loger.WriteLine("DiagnosticsRelayService recv failed" + ex, LogerLevel.CatchException);
                bRet = false;
            }
            return bRet;
        }




        /// <summary>
        /// Handles the reply to the AppleMesa request; it looks only at IORegistry/SerialNumber and
        /// does not go through ParseDiagnosticsDict, so no other field is touched.
        /// </summary>
        private bool ParseTouchIDRecvResult()
        {
            bool bRet = false;
            try
            {
                // GetTouchIDSeriNumber asks only while the serial is unknown; a failed receive
                // gives false.
                if (string.IsNullOrEmpty(touchIDSerialNumber))
                {
                    NSDictionary dicRecv;
                    if (ReceivePacket(out dicRecv))
                    {
                        // The result reflects only the reply status; a success reply with no
                        // serial still returns true and leaves touchIDSerialNumber empty.
                        bRet = dicRecv != null && dicRecv.TryGetString("Status") == "Success";
                        if (bRet)
                        {
                            NSDictionary dicDiagnostics = dicRecv.TryGetDict("Diagnostics");
                            if (dicDiagnostics != null)
                            {
                                NSDictionary dictRegistry = dicDiagnostics.TryGetDict("IORegistry");
                                if (dictRegistry != null)
                                {
                                    var serialObject = dictRegistry["SerialNumber"];
                                    if (serialObject != null)
                                    {
                                        byte[] bReturn = serialObject as byte[];
                                        if (bReturn != null)
                                        {
                                            if (bReturn.Length >= 0)
                                            {
                                                // The raw bytes become hex text from
                                                // ByteArrayHelper, upper-cased so the same bytes
                                                // always give the same serial text.
                                                touchIDSerialNumber = (System.ByteArrayHelper.ToHexString(bReturn)).ToUpper();
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ComHelper.Loger.WriteLine("DiagnosticsRelayService recv failed" + ex.Message, LogerLevel.CatchException);
                bRet = false;
            }
            return bRet;
        }



        /// <summary>
        /// Routes each known section of the Diagnostics dictionary to its parser; a reply may hold
        /// several sections, and each is handled when present.
        /// </summary>
        private void ParseDiagnosticsDict(NSDictionary dicDiagnostics)
        {
            if (dicDiagnostics != null)
            {
                //GasGauge, MobileGestalt, IORegistry
                NSDictionary GasGauge = dicDiagnostics.TryGetDict("GasGauge");
                if (GasGauge != null)
                {
                    ParseChargeDict(GasGauge);
                }

                NSDictionary dicMobileGestalt = dicDiagnostics.TryGetDict("MobileGestalt");
                if (dicMobileGestalt != null)
                {
                    ParseMobileGestaltDict(dicMobileGestalt);
                }

                NSDictionary dictIORegistry = dicDiagnostics.TryGetDict("IORegistry");
                if (dictIORegistry != null)
                {
                    // IORegistry replies are told apart by content: battery keys mean a
                    // power-source entry, anything else is treated as a storage controller.
                    if (dictIORegistry.ContainsKey("BatteryData") || dictIORegistry.ContainsKey("BatteryKey"))
                    {
                        ParseChargeDict(dictIORegistry);
                    }
                    else
                    {

                        // Storage details sit under "Device Characteristics" in one registry
                        // layout and "Controller Characteristics" in the other; the second is
                        // tried only when the first is absent.
                        NSDictionary dictDisk = dictIORegistry.TryGetDict("Device Characteristics");

                        if (dictDisk == null)
                        {
                            dictDisk = dictIORegistry.TryGetDict("Controller Characteristics");
                        }
 
                        // ParseDiskDict does nothing when neither dictionary is present, so the
                        // disk fields keep their earlier values.
                        ParseDiskDict(dictDisk);
                        // Falls back to "SSD" when the registry entry has no chipset name.
                        diskChipset = dictIORegistry.TryGetString("Chipset Name", "SSD");
                    }
                }
            }
        }

        /// <summary>
        /// Copies the MobileGestalt answers into the fields, using empty strings for missing keys,
        /// then fills some still-empty serials from a nested dictionary. Any exception is logged
        /// and the fields set before it keep their new values.
        /// </summary>
        private void ParseMobileGestaltDict(NSDictionary dicValues)
        {
            try
            {
                if (dicValues != null)
                {
                    ambientLight = dicValues.TryGetString("AmbientLightSensorSerialNumber", string.Empty);
                    distanceSensor = dicValues.TryGetString("RosalineSerialNumber", string.Empty);
                    vibratorNumber = dicValues.TryGetString("ArcModuleSerialNumber", string.Empty);
                    coverBoardNumber = dicValues.TryGetString("CoverglassSerialNumber", string.Empty);
                    mainboardSN = dicValues.TryGetString("MLBSerialNumber", string.Empty);
                    devicetype = dicValues.TryGetString("marketing-name", string.Empty);
                    wifiVendor = dicValues.TryGetString("WifiVendor", string.Empty);
                    personalHotspot = dicValues.TryGetValue("personal-hotspot", false);
                    // The wireless board serial is read only while the device object has none of
                    // its own.
                    if (string.IsNullOrEmpty(device.wifiSeriNumber))
                    {
                        wifiSeriNumber = dicValues.TryGetString("WirelessBoardSnum", string.Empty);
                    }

                    frontCamera = dicValues.TryGetString("FrontFacingCameraModuleSerialNumber", string.Empty);
                    rearCamera = dicValues.TryGetString("RearFacingCameraModuleSerialNumber", string.Empty);
                    modelNumber = dicValues.TryGetString("RegulatoryModelNumber", string.Empty);
                    salesModel = dicValues.TryGetString("ModelNumber", string.Empty);


                    // The empty default keeps the lookup below from running on null, so a missing
                    // DiskUsage sets totaldisk to 0.
                    NSDictionary dictDiskusage = dicValues.TryGetValue("DiskUsage", new NSDictionary());

                    if (dictDiskusage != null)
                    {
                        totaldisk = dictDiskusage.TryGetValue("TotalDiskCapacity", 0L);
                    }
 
                    // These opaque keys must match the strings requested in
                    // CreateMobileGestaltKeys, or the reply will not contain them.
                    dotMatrix = dicValues.TryGetString("wH7fRq4TDdYG2pN1KDQW/A");
                    infraredCamera = dicValues.TryGetString("2kuITg6XPwXl8zbpx+hoCw");
                    
                    try
                    {
                        object obscreenSerialNumber = dicValues["PxEDp0oOasJ92F/V7YBa8A"];

                        if (obscreenSerialNumber != null)
                        {
                            // A value that is not a byte array makes GetString throw on null; the
                            // empty catch swallows that and leaves screenSerialNumber as it was.
                            screenSerialNumber = Encoding.UTF8.GetString(obscreenSerialNumber as byte[]);
                        }
                    }
                    catch { }

                    // The nested dictionary is consulted only when the cover glass serial is
                    // missing; inside it, each serial is filled only if still empty, so values
                    // read by name above take precedence.
                    if (string.IsNullOrEmpty(coverBoardNumber))
                    {
                        try
                        {
                            NSDictionary masterkey = dicValues["9/K3FJ0ijJJBK1TpLHOaGn"] as NSDictionary;

                            if (masterkey != null)
                            {

                                //底壳编号
                                if (string.IsNullOrEmpty(coverBoardNumber))
                                {
                                    coverBoardNumber = GetShortSignValue(masterkey, "MtSN");
                                }
                                //前摄
                                if (string.IsNullOrEmpty(frontCamera))
                                {
                                    frontCamera = GetShortSignValue(masterkey, "FCMS");
                                }
                                //后摄
                                if (string.IsNullOrEmpty(rearCamera))
                                {
                                    rearCamera = GetShortSignValue(masterkey, "BCMS");
                                }
                                //电池
                                if (string.IsNullOrEmpty(batterySerialNumber))
                                {
                                    // If GetChargeInfo runs afterwards and its reply has
                                    // BatteryData, ParseChargeDict replaces this value with the
                                    // one found there.
                                    batterySerialNumber = GetShortSignValue(masterkey, "Batt");
                                }
                            }
                        }
                        catch { }
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("ParseMobileGestaltDict failed: ", ex);
            }
        }

        /// <summary>
        /// Returns the UTF-8 text of a byte-array entry, or an empty string when the dictionary is
        /// null, the key is missing or the value is not a byte array; failures are logged rather
        /// than thrown.
        /// </summary>
        private string GetShortSignValue(NSDictionary dictValue, string shortsign)
        {
            string retValue = string.Empty;
            try
            {
                if (dictValue != null)
                {
                    byte[] bvalue = dictValue[shortsign] as byte[];
                    if (bvalue != null)
                    {
                        retValue = Encoding.UTF8.GetString(bvalue);
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("key is: " + shortsign + ", GetShortSignValue failed: " + dictValue, ex);
            }
            return retValue;
        }

        /// <summary>
        /// Reads NAND details from a storage controller's characteristics dictionary.
        /// </summary>
        private void ParseDiskDict(NSDictionary dicValues)
        {
            if (dicValues != null)
            {
                disktype = "TLC";
                // A missing key defaults to 3, and any value other than 1, 2 or 3 keeps the preset
                // "TLC"; for example 2 gives "MLC".
                switch (dicValues.TryGetValue("default-bits-per-cell", 3))
                {
                    case 1: disktype = "SLC"; break;
                    case 2: disktype = "MLC"; break;
                    case 3: disktype = "TLC"; break;
                }

                diskfirwareVersion = dicValues.TryGetString("firmware-version");
                diskChipID = dicValues.TryGetString("chip-id");
                diskVendorName = dicValues.TryGetString("vendor-name");
                diskMarketingName = dicValues.TryGetString("nand-marketing-name");
            }
        }

        /// <summary>
        /// Fills the battery fields from a GasGauge or power-source dictionary. Capacity is taken
        /// from the first positive source in the order NominalChargeCapacity,
        /// BatteryData/MaxCapacity, top-level MaxCapacity, and design capacity from BatteryData
        /// before the top level. Exceptions are logged and leave earlier assignments in place.
        /// </summary>
        private void ParseChargeDict(NSDictionary dicValues)
        {
            try
            {
                if (dicValues != null)
                {
                    batterCurrentCapacity = dicValues.TryGetValue("NominalChargeCapacity", 0);

                    // Defaults to true when the key is absent.
                    isCharging = dicValues.TryGetValue("IsCharging", true);
                    currentCharge = dicValues.TryGetValue("CurrentCapacity", 0);
                    if (currentCharge > 100)
                    {
                        currentCharge = 100;
                    }

                    NSDictionary dictBatteryData = dicValues.TryGetDict("BatteryData");
                    if (dictBatteryData != null)
                    {
                        //设计容量
                        batterDesignCapacity = dictBatteryData.TryGetValue("DesignCapacity", 0);

                        //电池序列号
                        batterySerialNumber = dictBatteryData.TryGetString("BatterySerialNumber");

                        // Only a zero or negative nominal capacity is replaced here, so
                        // NominalChargeCapacity wins when present.
                        if (batterCurrentCapacity <= 0)
                        {
                            batterCurrentCapacity = dictBatteryData.TryGetValue("MaxCapacity", 0);
                        }
                    }

                    // The top-level Serial is used only when BatteryData gave no serial.
                    if (string.IsNullOrEmpty(batterySerialNumber))
                    {
                        batterySerialNumber = dicValues.TryGetString("Serial");
                    }

                    //电池充放电次数
                    cyclcount = dicValues.TryGetValue("CycleCount", 0);


                    //电压
                    int voltage = dicValues.TryGetValue("Voltage", 0);
                    // Raw readings are divided by 1000; for example 4350 becomes 4.35, and a
                    // missing key gives 0.
                    instantVoltage = 1.00 * voltage / 1000;

                    //开机电压
                    int bootvoltage = dicValues.TryGetValue("BootVoltage", 0);
                    bootVoltage = 1.00 * bootvoltage / 1000;

                    //温度
                    int camtemp = dicValues.TryGetValue("Temperature", 0);
                    // Temperature is divided by 100 instead; for example 3050 becomes 30.5.
                    temperature = 1.00 * camtemp / 100;

                    //充电电流
                    instantAmperage = dicValues.TryGetValue("InstantAmperage", 0);

                    //开机时间
                    long bootpath = dicValues.TryGetValue("BootPathUpdated", 0L);

                    // A missing or zero value leaves lastRebootTime unchanged instead of
                    // converting a zero.
                    if (bootpath > 0)
                    {
                        lastRebootTime = ComHelper.IOSUtils.DateTimeFrom1970(bootpath);
                    }

                    // Second fallback for capacity, needed when no BatteryData was present.
                    if (batterCurrentCapacity <= 0)
                    {
                        batterCurrentCapacity = dicValues.TryGetValue("MaxCapacity", 0);
                    }

                    if (batterDesignCapacity <= 0)
                    {
                        batterDesignCapacity = dicValues.TryGetValue("DesignCapacity", 0);
                    }

                    // Current above design is capped at 1, and any positive current with zero
                    // design also takes this branch. Otherwise the ratio is used, for example 2500
                    // / 3000 gives about 0.833; with both at 0 the result is 0, avoiding a
                    // division by zero.
                    if (batterCurrentCapacity > batterDesignCapacity)
                    {
                        batterLift = 1;
                    }
                    else if (batterDesignCapacity > 0)
                    {
                        batterLift = 1.00 * batterCurrentCapacity / batterDesignCapacity;
                    }
                    else
                    {
                        batterLift = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("ParseChargeDict failed: ", ex);
            }
        }

        /// <summary>
        /// Builds the key list sent with the MobileGestalt request; the reply contains only what is
        /// asked for here, so a key read in ParseMobileGestaltDict has to appear in this list as
        /// well.
        /// </summary>
        private NSArray CreateMobileGestaltKeys()
        {
            //需要查询的key
            string[] keys = new string[]{
                "personal-hotspot",            //个人热点是开是关
                "AmbientLightSensorSerialNumber",
                "RosalineSerialNumber",
                "ArcModuleSerialNumber",
                "CoverglassSerialNumber",
                "MLBSerialNumber",
                "screen-dimensions",
                "DiskUsage",
                "marketing-name",//设备型号
                "WifiVendor",
                "WirelessBoardSnum",
                "BuildVersion",
                "FrontFacingCameraModuleSerialNumber",
                "RearFacingCameraModuleSerialNumber",
                "RegulatoryModelNumber",
                "ModelNumber",
                "TouchIDSerialNumber",
                "wH7fRq4TDdYG2pN1KDQW/A",
                "2kuITg6XPwXl8zbpx+hoCw",
                "PxEDp0oOasJ92F/V7YBa8A",
                "9/K3FJ0ijJJBK1TpLHOaGn"};
            NSArray keyarray = new NSArray();
            foreach (string key in keys)
            {
                keyarray.Add(key);
            }
            return keyarray;
        }

        /// <summary>
        /// Asks for the ASPStorage registry entry; without battery keys its reply goes to the disk
        /// branch of ParseDiagnosticsDict.
        /// </summary>
        public bool GetASPStorageInfo()
        {

            NSDictionary dicSend = new NSDictionary();

            dicSend.Add("EntryClass", "ASPStorage");

            dicSend.Add("Request", "IORegistry");

            // A failed send skips the receive, so no reply is read for a request that was never
            // sent.
            bool bRet = SendPacket(dicSend, NSPropertyListFormat.Xml);
            if (bRet)
            {
                bRet = ParseRecvResult();
            }

            return bRet;
        }



        /// <summary>
        /// Same request shape as GetASPStorageInfo but for the NVMe controller entry, for devices
        /// whose storage is listed under that class.
        /// </summary>
        public bool GetDiskInfo()
        {

            NSDictionary dicSend = new NSDictionary();

            dicSend.Add("EntryClass", "AppleEmbeddedNVMeController");

            dicSend.Add("Request", "IORegistry");

            bool bRet = SendPacket(dicSend, NSPropertyListFormat.Xml);
            if (bRet)
            {
                bRet = ParseRecvResult();
            }

            return bRet;
        }


        /// <summary>
        /// Asks for the AppleMesa registry entry and reads the reply with the Touch ID parser
        /// instead of the general one.
        /// </summary>
        public bool GetTouchIDSeriNumber()
        {
            // A known serial is not asked for again, so no reply is left unread for the next
            // request.
            if (!string.IsNullOrEmpty(touchIDSerialNumber))
                return true;

            NSDictionary dicSend = new NSDictionary();

            dicSend.Add("EntryClass", "AppleMesa");

            dicSend.Add("Request", "IORegistry");

            bool bRet = SendPacket(dicSend, NSPropertyListFormat.Xml);
            if (bRet)
            {
                bRet = ParseTouchIDRecvResult();
            }

            return bRet;
        }

        /// <summary>
        /// Asks for the power-source registry entry; when its reply has BatteryData or BatteryKey
        /// it is parsed by ParseChargeDict, overwriting the battery fields.
        /// </summary>
        public bool GetChargeInfo()
        {
            NSDictionary dicSend = new NSDictionary();

            dicSend.Add("EntryClass", "IOPMPowerSource");

            dicSend.Add("Request", "IORegistry");

            bool bRet = SendPacket(dicSend, NSPropertyListFormat.Xml);
            if (bRet)
            {
                bRet = ParseRecvResult();
            }

            return bRet;
        }


        /// <summary>
        /// Sends the key list from CreateMobileGestaltKeys; the reply fills the MobileGestalt
        /// fields and, through the nested dictionary, may fill empty serials including the battery
        /// serial.
        /// </summary>
        public bool GetMobileGestaltInfo()
        {

            NSDictionary dicSend = new NSDictionary();
            dicSend.Add("MobileGestaltKeys", CreateMobileGestaltKeys());
            dicSend.Add("Request", "MobileGestalt");

            bool bRet = SendPacket(dicSend, NSPropertyListFormat.Xml);
            if (bRet)
            {
                bRet = ParseRecvResult();
            }

            return bRet;
        }



    }
}
