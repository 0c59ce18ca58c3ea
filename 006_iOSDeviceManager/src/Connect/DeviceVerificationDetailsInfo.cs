/*
 * Gathers hardware, battery, disk, sensor and CPU details for one connected device and exposes
 * them as read-only properties for several device-info interfaces. LoadDeviceDetailsInfo opens a
 * diagnostics relay session and has it fetch its readings. It then copies the service's fields
 * into this object, derives component production dates from their serial numbers, and looks up CPU
 * details from the product type. Until a load succeeds, most properties return null, zero or
 * DateTime.MinValue. A few read the device object directly, or fall back to it when the loaded
 * value is empty.
 */
namespace iOSDeviceManager.Connect
{
	using iOSDeviceManager;
	using iOSDeviceManager.Connect;
	using System;

	/// <summary>
	/// Verification details of a device.
	/// </summary>
	internal class DeviceVerificationDetailsInfo : IDeviceVerificationDetails
		,IDeviceDiskInfo
		,IDeviceBatteryInfo
		,IDeviceCPUInfo
	{
		private AMDevice device;
        /// <summary>
        /// Set to true only at the end of a fully successful load. A failed service start or an
        /// exception leaves it false, so a later LoadDeviceDetailsInfo call retries.
        /// </summary>
        private bool bLoad;
        private string disktype;
        private string diskfirwareVersion;
        private string diskChipID;
        private string diskVendorName;
        private string diskMarketingName;
        private string diskChipset;
        private int cyclcount;
        private string batterSeriNumber;
        private bool isCharging;
        private int currentCharge;
        private double batterLift;
        private DateTime batterProductDate;
        private int batterDesignCapacity;
        private int batterCurrentCapacity;
        private string batteryManufacturer;
        private int instantAmperage;
        private double temperature;
        private double bootVoltage;
        private double instantVoltage;
        /// <summary>
        /// Holds the date derived from the mainboard serial. It stays DateTime.MinValue while no
        /// mainboard serial has been dated, which makes ProductDate fall back to the device's own
        /// value.
        /// </summary>
        private DateTime productDate;
        /// <summary>
        /// Only the mainboard dating call writes this field; the component calls write a local of
        /// the same name.
        /// </summary>
        private int nweek;
        /// <summary>
        /// Every GetProductDate call overwrites this as an out parameter, so the last serial dated
        /// decides it. That is the mainboard serial whenever one is present.
        /// </summary>
        private string profactory;
        private string ambientLight;
        private string distanceSensor;
        private string vibratorNumber;
        private string coverBoardNumber;
        private string mainboardSN;
        private DateTime mainboardProDate;
        private string devicetype;
        private string wifiVendor;
        private long totaldisk;
        private string dotMatrix;
        private string infraredCamera;
        private string modelNumber;
        private string salesModel;
        private string salesArea;
        private string salesAreaCode;
        private string bluetoothAddress;
        private string cellularAddress;
        private string wifiAddress;
        private string wifiSeriNumber;
        private string frontCamera;
        private DateTime frontCameraProDate;
        private string rearCamera;
        private DateTime rearCameraProDate;
        private string screenSerialNumber;
        private DateTime screenProDate;
        private string touchIDSerialNumber;
        private DateTime touchIDProDate;
        private string cpuProcessor;
        private string cpuFrequency;
        private int cpuProcessorCore;
        private int nForcereboot;
        private bool verifySerialNumber;
        private bool verifyUUID;
        /// <summary>
        /// Set to false in the constructor and not changed anywhere else in this class, so
        /// IsSIMCardLock reports false.
        /// </summary>
        private bool bSIMCardLock;

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="iOSDeviceManager.Connect.DeviceVerificationDetailsInfo"/> class.
		/// </summary>
		public DeviceVerificationDetailsInfo(AMDevice device)
		{
			this.device = device;
            verifySerialNumber = true;
            verifyUUID = true;
            bSIMCardLock = false;
            // Starting unloaded makes the first LoadDeviceDetailsInfo call do the work.
            bLoad = false;
		}
        /// <summary>
        /// LoadDeviceDetailsInfo
        /// </summary>
        public void LoadDeviceDetailsInfo()
        {
            // Repeat calls after a successful load return at once, so the service is queried at
            // most once per instance.
            if (bLoad)
                return;

            try
            {
                // The using block disposes the relay service even when one of the calls below
                // throws.
                using (DiagnosticsRelayService service = new DiagnosticsRelayService(device))
                {
                    // If the session cannot start, nothing is read and bLoad stays false.
                    if (service.Start())
                    {
                        service.GetTouchIDSeriNumber();
                        service.GetChargeInfo();
                        // A false result from GetDiskInfo makes the storage-info query the
                        // alternative source for the disk fields.
                        if (!service.GetDiskInfo())
                            service.GetASPStorageInfo();

                        service.GetMobileGestaltInfo();

                        // Fields must be copied from the service before CalcHardProductDate, which
                        // reads the serial numbers set here.
                        SetDeviceDetailsInfo(service);

                        // When a battery serial is present, this replaces the battery date copied
                        // from the service with one derived from that serial.
                        CalcHardProductDate();

                        // The CPU type, core count and frequency come from a table keyed by
                        // product type, not from the device session.
                        ProductTypeModelConverter.CPUInfoFromProductType(device.ProductType
                            , out cpuProcessor, out cpuProcessorCore, out cpuFrequency);

                        // This is reached only after every step above has returned without
                        // throwing.
                        bLoad = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed. Fields copied before the failure keep
                // their values, but bLoad stays false.
                ComHelper.Loger.WriteLine("LoadDiagnosticsInfo failed: ", ex);
            }
        }

        /// <summary>
        /// Dates each component by passing its serial, with an empty first argument, and the device
        /// product type to GetProductDate. An empty serial skips its component and leaves that date
        /// at its previous value. Each date is DateTime.MinValue there, except the battery date,
        /// which keeps the date copied from the service.
        /// </summary>
        private void CalcHardProductDate()
        {
            // This local absorbs the week numbers from the component calls, which are discarded.
            // The mainboard call below writes this.nweek instead.
            int nweek = 0;
          
            if (!string.IsNullOrEmpty(batterSeriNumber))
            {
                DeviceInfoData.GetProductDate(string.Empty, batterSeriNumber,
                    device.ProductType, out batterProductDate, out nweek, out profactory);
            }

            if (!string.IsNullOrEmpty(rearCamera))
            {
                DeviceInfoData.GetProductDate(string.Empty, rearCamera,
                    device.ProductType, out rearCameraProDate, out nweek, out profactory);
            }

            if (!string.IsNullOrEmpty(frontCamera))
            {
                DeviceInfoData.GetProductDate(string.Empty, frontCamera,
                    device.ProductType, out frontCameraProDate, out nweek, out profactory);
            }

            if (!string.IsNullOrEmpty(screenSerialNumber))
            {
                DeviceInfoData.GetProductDate(string.Empty, screenSerialNumber,
                    device.ProductType, out screenProDate, out nweek, out profactory);
            }

            if (!string.IsNullOrEmpty(touchIDSerialNumber))
            {
                DeviceInfoData.GetProductDate(string.Empty, touchIDSerialNumber,
                    device.ProductType, out touchIDProDate, out nweek, out profactory);

                // Caps the Touch ID year at the rear camera year, when there is a rear camera
                // serial to date.
                if (!string.IsNullOrEmpty(rearCamera) && touchIDProDate.Year > rearCameraProDate.Year)
                {
                    // The whole rear camera date is copied even though only the years are
                    // compared. For example, a Touch ID date in 2017 with a rear camera date of
                    // 2016-05-10 becomes 2016-05-10.
                    touchIDProDate = rearCameraProDate;
                }
            }

            if (!string.IsNullOrEmpty(mainboardSN))
            {
                DeviceInfoData.GetProductDate(string.Empty, mainboardSN,
                    device.ProductType, out productDate, out this.nweek, out profactory);
                // The mainboard date is kept in two fields: productDate feeds ProductDate and
                // mainboardProDate feeds MainboardProductDate.
                mainboardProDate = productDate;
            }
        }

        /// <summary>
        /// SetDeviceDetailsInfo.
        /// </summary> 
        private void SetDeviceDetailsInfo(DiagnosticsRelayService service)
        {
            // Copies the service readings field by field; a null service copies nothing. If a read
            // throws partway, the fields assigned before it keep their new values and the rest
            // keep their old ones, and the error is only logged.
            try
            {
                if (service != null)
                {
                    
                    disktype = service.disktype;
                    diskfirwareVersion = service.diskfirwareVersion;
                    diskChipID = service.diskChipID;
                    diskVendorName = service.diskVendorName;
                    diskMarketingName = service.diskMarketingName;
                    diskChipset = service.diskChipset;

                    cyclcount = service.cyclcount;
                    isCharging = service.isCharging;
                    batterLift = service.batterLift;
                    batterCurrentCapacity = service.batterCurrentCapacity;
                    batterDesignCapacity = service.batterDesignCapacity;
                    batterProductDate = service.batteryDate;
                    batterSeriNumber = service.batterySerialNumber;
                    batteryManufacturer = service.batteryManufacturer;
                    instantVoltage = service.instantVoltage;
                    instantAmperage = service.instantAmperage;
                    temperature = service.temperature;
                    bootVoltage = service.bootVoltage;
                    currentCharge = service.currentCharge;
                    
                    ambientLight = service.ambientLight;
                    distanceSensor = service.distanceSensor;
                    vibratorNumber = service.vibratorNumber;
                    coverBoardNumber = service.coverBoardNumber;
                    mainboardSN = service.mainboardSN;
                    devicetype = service.devicetype;
                    wifiVendor = service.wifiVendor;
                    totaldisk = service.totaldisk;
                    dotMatrix = service.dotMatrix;
                    infraredCamera = service.infraredCamera;
                    rearCamera = service.rearCamera;
                    frontCamera = service.frontCamera;
                    salesModel = service.salesModel;
                    // The region code is kept raw in salesAreaCode and mapped to a readable region
                    // in salesArea.
                    salesArea = DeviceInfoData.GetSaleRegion(device.regionInfo);
                    salesAreaCode = device.regionInfo;
                    modelNumber = service.modelNumber;
                    screenSerialNumber = service.screenSerialNumber;
                    touchIDSerialNumber = service.touchIDSerialNumber;
                    // The network addresses and the WiFi serial come from the device object rather
                    // than the diagnostics service.
                    wifiSeriNumber = device.wifiSeriNumber;
                    wifiAddress = device.wifiAddress;
                    cellularAddress = device.cellularAddress;
                    bluetoothAddress = device.bluetoothAddress;
                }
            }
            catch (Exception ex)
            {
                
                ComHelper.Loger.WriteLine("SetDeviceDetailsInfo failed: ", ex);
            }
        }

        #region IDeviceDiskInfo Members

        public string DiskType
        {
            get { return disktype; }
        }

        public string DiskFirwareVersion
        {
            get { return diskfirwareVersion; }
        }

        public string DiskChipID
        {
            get { return diskChipID; }
        }

        public string DiskVendorName
        {
            get { return diskVendorName; }
        }

        public string DiskMarketingName
        {
            get { return diskMarketingName; }
        }

        public string DiskChipset
        {
            get { return diskChipset; }
        }
        #endregion
        #region IDeviceBatteryInfo Members


        public int CyclCount
        {
            get { return this.cyclcount; }
        }

        public string BatterSeriNumber
        {
            get { return batterSeriNumber; }
        }

        public bool IsCharging
        {
            get { return isCharging; }
        }

        public int CurrentCharge
        {
            get { return currentCharge; }
        }

        public double BatterLift
        {
            get { return this.batterLift; }
        }

        public DateTime ProductDate
        {
            get
            {
                // Falls back to the device's own production date when no mainboard serial was
                // dated.
                if (productDate == DateTime.MinValue)
                {
                    return device.productDate;
                }

                return productDate;
            }
        }

        public string ProductFactory
        {
            get
            {
                // An empty factory value from serial dating falls back to the device's factory
                // value.
                if (string.IsNullOrEmpty(profactory))
                {
                    return device.profactory;
                }

                return profactory;
            }
        }

        #endregion

        #region IDeviceAdditionalInfo Members

        public string AmbientLight
        {
            get { return ambientLight; }
        }

        public string DistanceSensor
        {
            get { return distanceSensor; }
        }

        public string VibratorNumber
        {
            get { return vibratorNumber; }
        }

        public string CoverBoardNumber
        {
            get { return coverBoardNumber; }
        }

        public string WiFiVendor
        {
            get { return wifiVendor; }
        }

        public long TotalDisk
        {
            get { return totaldisk; }
        }

        public string DotMatrix
        {
            get { return dotMatrix; }
        }

        public string InfraredCamera
        {
            get {return infraredCamera;}
        }

        #endregion
        #region IDeviceInfo Members

        public string DeviceColor
        {
            get
            {
                // Both colors prefer the device's named string and use the raw value's ToString
                // only when the name is empty.
                string fc = device.DeviceEnclosureColor.ToString();
                if (!string.IsNullOrEmpty(device.EnclosureColorStrName))
                    fc = device.EnclosureColorStrName;
                
                string rc = device.DeviceColor.ToString();
                if (!string.IsNullOrEmpty(device.DeviceColorStrName))
                    rc = device.DeviceColorStrName;

                // The front part uses the device color and the rear part the enclosure color. For
                // example, the names "Black" and "Silver" give "Front Black, Rear Silver".
                // iPhoneVerification compares this exact text, ignoring case, with the factory
                // color, so changing the format changes scoring.
                return string.Format("Front {0}, Rear {1}", rc, fc);
            }
        }

        /// <summary>
        /// Returns the same loaded total disk value as TotalDisk.
        /// </summary>
        public long DiskCapacity
        {
            get { return this.totaldisk; }
        }

        public string SalesModel
        {
            get { return salesModel; }
        }

        public string SalesArea
        {
            get { return salesArea; }
        }

        public string ModelNumber
        {
            get
            {
                // On the first read with no loaded model number, the device's value is copied into
                // the field and is returned from then on.
                if (string.IsNullOrEmpty(modelNumber))
                {
                    modelNumber = device.modelNumber;
                }
                return modelNumber; 
            }
        }

        public string BluetoothAddress
        {
            get { return this.bluetoothAddress; }
        }

        public string CellularAddress
        {
            get { return this.cellularAddress; }
        }

        public string WiFiAddress
        {
            get { return this.wifiAddress; }
        }

        public string SerialNumber
        {
            get { return device.SerialNumber; }
        }

        public string MainboardSerialNumber
        {
            get { return mainboardSN; }
        }

        public string RearCamera
        {
            get { return rearCamera; }
        }

        public string FrontCamera
        {
            get { return frontCamera; }
        }

        public string ScreenSerialNumber
        {
            get { return screenSerialNumber; }
        }

        public string TouchIDSerialNumber
        {
            get { return this.touchIDSerialNumber; }
        }

        public string DeviceModel
        {
            get { return devicetype; }
        }

        public string BatterySerialNumber
        {
            get { return batterSeriNumber; }
        }

        public bool IsJailbroken
        {
            get { return device.Jailbreaked; }
        }

        public bool IsActivated
        {
            get { return device.Activated; }
        }

        public bool IsAppleIDLock
        {
            get { return device.FindMyiPhone; }
        }

        public bool IsSIMCardLock
        {
            get { return bSIMCardLock; }
        }

        public string SalesAreaCode            
        {
            get
            {
                // Reads the device directly, so it works before a load and matches the
                // salesAreaCode copied during one.
                return device.regionInfo;
            }
        }

        public string WiFiSerialNumber
        {
            get
            {
                return this.wifiSeriNumber;
            }
        }

        public string ECID
        {
            // The device's ECID number is rendered with its default ToString formatting.
            get { return device.ecid.ToString(); }
        }

        public DeviceChannel Devicechnnel
        {
            get
            {
                // The sales model is mapped to a channel. With no sales model the device counts as
                // a normal channel, which costs no points in iPhoneVerification.
                if (!string.IsNullOrEmpty(SalesModel))
                {
                    return DeviceInfoData.GetDeviceChannel(SalesModel);
                }
                else
                {
                    return DeviceChannel.Normal;
                }
            }
        }

        #endregion

        #region IDeviceVerificationDetails

        public string BatteryManufacturer
        {
            get { return this.batteryManufacturer; }
        }

        public int InstantAmperage
        {
            get { return this.instantAmperage; }
        }

        public double Temperature
        {
            get { return this.temperature; }
        }

        public double BootVoltage
        {
            get { return this.bootVoltage; }
        }

        public double InstantVoltage
        {
            get { return this.instantVoltage; }
        }

        public int DesignCapacity
        {
            get { return this.batterDesignCapacity; }
        }

        public int ActualCapacity
        {
            get { return this.batterCurrentCapacity; }
        }

        public DateTime BatteryProductDate
        {
            get { return batterProductDate; }
        }

        public DateTime MainboardProductDate
        {
            get { return mainboardProDate; }
        }

        public DateTime RearCameraProductDate
        {
            get { return rearCameraProDate; }
        }

        public DateTime FrontCameraProductDate
        {
            get { return frontCameraProDate; }
        }

        public DateTime ScreenProductDate
        {
            get { return screenProDate; }
        }

        public DateTime TouchIDProductDate
        {
            get { return touchIDProDate; }
        }

        #endregion

        #region IDeviceCPUInfo Members

        /// <summary>
        /// The disk sizes come straight from the device object, not from the diagnostics load.
        /// </summary>
        public long SystemCapacityDisk
        {
            get { return device.SystemDiskSize; }
        }

        public long DataAvailableDisk
        {
            get { return device.AvailableDisk; }
        }

        public string CPUType
        {
            get { return this.cpuProcessor; }
        }

        public int CPUCores
        {
            get 
            {
                return this.cpuProcessorCore;
            }
        }

        public string CPUArchitecture
        {
            get 
            {
                return device.cpuArchitecture;
            }
        }

        public string CPUCoprocessor
        {
            get 
            {
                // This is a fixed text; no coprocessor is queried.
                return "N/A";
            }
        }

        public string CPUSpeed
        {
            get 
            {
                return this.cpuFrequency; 
            }
        }


        public int ForceReboot
        {
            get { return this.nForcereboot; }
        }

        #endregion

    }
}
