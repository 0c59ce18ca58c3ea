/*
 * Collects an iPhone's factory details for the IDeviceFactoryInfo properties by reading one
 * AMDevice. GetFactoryData copies model, colour, disk size and Touch ID serial, then asks the
 * device for a raw SysCfgData record. A byte[] with the expected header is searched for four-byte
 * markers by GetStrData and GetStrDataFromAddress, and any value missing from it falls back to the
 * device's own report. Any other answer makes SetFactoryValue copy the reported values directly.
 * CalcHardProductDate then turns the component serials into production dates, so GetFactoryData
 * must run before the properties hold anything but defaults.
 */
using System;
using System.Text;
using DataType = ComHelper.DataType;

namespace iOSDeviceManager.Connect
{
    /// <summary>
    /// 获取iPhone机型的出厂数据
    /// </summary>
    internal class iPhoneFactoryData: IDeviceFactoryInfo
    {

        /// <summary>
        /// Four-byte markers looked up in the raw record; each field's value, or its length and
        /// offset, sits right after its marker. The lookup compares these exact bytes, so a changed
        /// marker makes that field come back empty and fall back to the device's value.
        /// </summary>
        private static byte[] MainboardSign = { 0x23, 0x42, 0x4C, 0x4D };
        private static byte[] SeriNumSign = { 0x6D, 0x4E, 0x72, 0x53 };
        private static byte[] SalesModelSign = { 0x23, 0x64, 0x6F, 0x4D };
        private static byte[] RegionSign = { 0x6E, 0x67, 0x65, 0x52 };
        private static byte[] ModelNumSign = { 0x23, 0x64, 0x4D, 0x52 };
        private static byte[] WIFISign = { 0x63, 0x61, 0x4D, 0x57 };
        private static byte[] BluetoothSign = { 0x63, 0x61, 0x4D, 0x42 };
        private static byte[] EthernetSign = { 0x63, 0x61, 0x4D, 0x45 };
        private static byte[] BatterySign = { 0x74, 0x74, 0x61, 0x42 };
        private static byte[] FrontCameraSign = { 0x53, 0x4D, 0x43, 0x46 };
        private static byte[] BackCameraSign = { 0x53, 0x4D, 0x43, 0x42 };
        private static byte[] LCDSign = { 0x23, 0x4D, 0x43, 0x4C };

        /// <summary>
        /// Source of every value: its properties fill fields directly, serve as fallbacks for the
        /// raw record, and supply the ProductType used for dating.
        /// </summary>
        private AMDevice device;

        private string salesModel;
        private string salesArea;
        private string modelNumber;

        /// <summary>
        /// The production dates are filled only by CalcHardProductDate; a component whose serial is
        /// empty keeps DateTime.MinValue, the default.
        /// </summary>
        private DateTime batteryProductDate;

        private DateTime frontCameraProDate;

        private DateTime rearCameraProDate;

        private DateTime screenProDate;

        private DateTime touchIDProDate;
        private DateTime mainboardProDate;
        private DateTime productDate;
        private string bluetoothAddress;
        private string cellularAddress;
        private string wifiAddress;
        private string serialNumber;
        private string mainboardSerialNumber;
        private string batterySerialNumber;
        private string rearCamera;
        private string frontCamera;
        private string deviceModel;
        private string deviceColor;
        private string screenSerialNumber;
        private string touchIDSerialNumber;
        private string salesAreaCode;

        /// <summary>
        /// Copied unchanged from the device's TotalDisk.
        /// </summary>
        private Int64 diskCapacity;

        /// <summary>
        /// 构造信息对象
        /// </summary>
        /// <param name="device"></param>
        public iPhoneFactoryData(AMDevice device)
        {
            // Only keeps the device; nothing is read until GetFactoryData is called.
            this.device = device;
        }

        #region 获取出厂数据

        /// <summary>
        /// 获取出厂数据
        /// </summary>
        public void GetFactoryData()
        {
            // These fields are set the same way whichever path below runs.
            this.deviceModel = this.device.devicetype;

            // Each colour uses the device's name string when it has one, else the ToString of the
            // colour value; the result reads "Front {front}, Rear {rear}".
            String rearColor = this.device.DeviceEnclosureColor.ToString();
            if (!string.IsNullOrEmpty(this.device.EnclosureColorStrName))
            {
                rearColor = this.device.EnclosureColorStrName;
            }

            String frontColor = this.device.DeviceColor.ToString();
            if (!string.IsNullOrEmpty(this.device.DeviceColorStrName))
            {
                frontColor = this.device.DeviceColorStrName;
            }

            this.deviceColor = string.Format("Front {0}, Rear {1}", frontColor, rearColor);

            this.diskCapacity = this.device.TotalDisk;

            // Set here because the raw-record path never reads a Touch ID serial, yet
            // CalcHardProductDate needs one on either path.
            this.touchIDSerialNumber = this.device.touchIDSerialNumber; 

            // Anything but a byte[] (a device without the domain gives string.Empty) means the phone
            // gave no raw record, so every field is copied from what the device reports.
            object objData = this.device.GetValue("com.apple.mobile.internal", "SysCfgData");
            if (objData is byte[])
            {
                this.ParseFactoryData(objData as byte[]);
            }
            else
            {
                this.SetFactoryValue();
            }

            // Runs last, after either path has set the component serials it dates.
            this.CalcHardProductDate();
        }

        /// <summary>
        /// Finds bysign in bydata and decodes the bytes after it. With size above 0 exactly size
        /// bytes are taken; with size 0 the value runs up to the next four zero bytes. isMacAddress
        /// formats the first six bytes as colon-separated uppercase hex, otherwise the bytes are
        /// decoded as UTF-8. Any failure yields String.Empty, which callers treat as a cue to use
        /// the device's value.
        /// </summary>
        private String GetStrData(byte[] bydata, byte[] bysign, Int32 size, Boolean isMacAddress = false)
        {
            String strRet = String.Empty;

            try
            {
                // The length test only checks that the whole buffer is longer than marker plus
                // value; a value running past the end makes Array.Copy throw, and the catch turns
                // that into String.Empty.
                if (bydata != null && bysign != null && bydata.Length > bysign.Length + size)
                {
                    Int32 idx = DataType.BitUtils.FindIndex(bydata, bysign, 0);
                    // A match at position 0 counts as not found; that position holds the record
                    // header.
                    if (idx > 0)
                    {
                        if (size > 0)
                        {
                            byte[] valueBytes = new byte[size];
                            Array.Copy(bydata, idx + bysign.Length, valueBytes, 0, size);
                            if (valueBytes != null)
                            {
                                if (isMacAddress)
                                {
                                    // Example: bytes 0A 1B 2C 3D 4E 5F give "0A:1B:2C:3D:4E:5F";
                                    // only six bytes are formatted, so size must be at least 6.
                                    strRet = String.Format("{0}:{1}:{2}:{3}:{4}:{5}", valueBytes[0].ToString("X2"), valueBytes[1].ToString("X2"), valueBytes[2].ToString("X2"), valueBytes[3].ToString("X2"), valueBytes[4].ToString("X2"), valueBytes[5].ToString("X2"));
                                }
                                else
                                {
                                    strRet = System.Text.Encoding.UTF8.GetString(valueBytes);
                                }
                            }
                        }
                        else
                        {
                            // Size 0 means variable length: the four-zero terminator is searched
                            // from the marker's position onward.
                            byte[] endSign = { 0, 0, 0, 0 };
                            int endIdx = DataType.BitUtils.FindIndex(bydata, endSign, idx);
                            // Example: marker at 100 and the next four zero bytes at 116 give 116
                            // - 100 - 4 = 12 value bytes.
                            int valueSize = endIdx - idx - bysign.Length;
                            byte[] valueBytes = new byte[valueSize];
                            Array.Copy(bydata, idx + bysign.Length, valueBytes, 0, valueSize);
                            if (valueBytes != null)
                            {
                                if (isMacAddress)
                                {
                                    strRet = String.Format("{0}:{1}:{2}:{3}:{4}:{5}", valueBytes[0].ToString("X2"), valueBytes[1].ToString("X2"), valueBytes[2].ToString("X2"), valueBytes[3].ToString("X2"), valueBytes[4].ToString("X2"), valueBytes[5].ToString("X2"));
                                }
                                else
                                {
                                    strRet = System.Text.Encoding.UTF8.GetString(valueBytes);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed, so one unreadable field leaves the caller free to parse
                // the remaining fields.
                ComHelper.Loger.WriteLine("GetStrData failed: " + ex.Message, ComHelper.LogerLevel.Error);
                strRet = String.Empty;
            }

            return strRet;
        }

        /// <summary>
        /// Reads values stored elsewhere in the record: the eight bytes after the marker go through
        /// BitConverter, so they are read in the machine's byte order, and then len bytes starting
        /// at that offset are decoded as UTF-8.
        /// </summary>
        private String GetStrDataFromAddress(byte[] bydata, byte[] bysign) //标识后先是四个字节的长度，再是四个字节的地址
        {
            String strRet = String.Empty;

            try
            {
                if (bydata != null && bysign != null && bydata.Length > bysign.Length + 8)
                {
                    Int32 idx = DataType.BitUtils.FindIndex(bydata, bysign, 0);
                    if (idx > 0)
                    {
                        byte[] addressBytes = new byte[4];
                        byte[] lengthBytes = new byte[4];

                        int startidx = idx + bysign.Length;
                        Array.Copy(bydata, startidx, lengthBytes, 0, 4);
                        Array.Copy(bydata, startidx + 4, addressBytes, 0, 4);

                        // Example on a little-endian machine: length bytes 10 00 00 00 give 16 and
                        // address bytes 00 02 00 00 give 512, so bytes 512 to 527 are decoded.
                        Int32 len = BitConverter.ToInt32(lengthBytes, 0);
                        UInt32 address = BitConverter.ToUInt32(addressBytes, 0);

                        byte[] valueBytes = new byte[len];

                        // The offset counts from the start of bydata; a negative length, or an
                        // offset or length outside the buffer, throws and ends in String.Empty.
                        Array.Copy(bydata, (int)address, valueBytes, 0, len);

                        strRet = System.Text.Encoding.UTF8.GetString(valueBytes);
                    }
                }
            }
            catch (Exception ex)
            {
                ComHelper.Loger.WriteLine("GetStrDataFromAddress failed: " + ex.Message, ComHelper.LogerLevel.Error);
                strRet = String.Empty;
            }

            return strRet;
        }

        /// <summary>
        /// Turns each non-empty component serial into a production date through
        /// DeviceInfoData.GetProductDate with the device's ProductType; the weeks and factory
        /// outputs are discarded. A component with an empty serial keeps the date it already held.
        /// </summary>
        private void CalcHardProductDate()
        {
            int weeks = 0;
            String factory = String.Empty;

            if (!String.IsNullOrEmpty(this.batterySerialNumber))
            {
                DeviceInfoData.GetProductDate(String.Empty, this.batterySerialNumber, this.device.ProductType, out this.batteryProductDate, out weeks, out factory);
            }
            // The rear camera is dated before Touch ID because the Touch ID check below compares
            // against rearCameraProDate.
            if (!String.IsNullOrEmpty(this.rearCamera))
            {
                DeviceInfoData.GetProductDate(String.Empty, this.rearCamera, this.device.ProductType, out this.rearCameraProDate, out weeks, out factory);
            }
            if (!String.IsNullOrEmpty(this.frontCamera))
            {
                DeviceInfoData.GetProductDate(String.Empty, this.frontCamera, this.device.ProductType, out this.frontCameraProDate, out weeks, out factory);
            }
            if (!String.IsNullOrEmpty(this.screenSerialNumber))
            {
                DeviceInfoData.GetProductDate(String.Empty, this.screenSerialNumber, this.device.ProductType, out this.screenProDate, out weeks, out factory);
            }
            if (!String.IsNullOrEmpty(this.touchIDSerialNumber))
            {
                DeviceInfoData.GetProductDate(String.Empty, this.touchIDSerialNumber, this.device.ProductType, out this.touchIDProDate, out weeks, out factory);
                // A Touch ID date whose year is later than the rear camera's is replaced by the
                // rear camera date, when there is a rear camera serial to date.
                if (!String.IsNullOrEmpty(this.rearCamera) && this.touchIDProDate.Year > this.rearCameraProDate.Year)
                {
                    this.touchIDProDate = this.rearCameraProDate;
                }
            }
            if (!String.IsNullOrEmpty(this.mainboardSerialNumber))
            {
                DeviceInfoData.GetProductDate(String.Empty, this.mainboardSerialNumber, this.device.ProductType, out this.mainboardProDate, out weeks, out factory);
            }
        }

        /// <summary>
        /// Fallback path: every field is the device's own report, with the region name looked up
        /// from the region code.
        /// </summary>
        private void SetFactoryValue()
        {
            if (this.device != null)
            {
                this.salesModel = this.device.salesModel;
                this.salesArea = DeviceInfoData.GetSaleRegion(this.device.regionInfo);
                this.salesAreaCode = this.device.regionInfo;
                this.modelNumber = this.device.modelNumber;
                this.bluetoothAddress = this.device.bluetoothAddress;
                this.wifiAddress = this.device.wifiAddress;
                this.cellularAddress = this.device.cellularAddress;
                this.serialNumber = this.device.SerialNumber;
                this.mainboardSerialNumber = this.device.mainboardSN;
                this.batterySerialNumber = this.device.batterSeriNumber;
                this.frontCamera = this.device.frontCamera;
                this.rearCamera = this.device.rearCamera;
                this.screenSerialNumber = this.device.screenSerialNumber;
                this.touchIDSerialNumber = this.device.touchIDSerialNumber;


            }
        }

        /// <summary>
        /// Each value is read from the record and replaced by the device's report when the read
        /// comes back empty, so a partial record still fills every field. A buffer shorter than
        /// four bytes throws at the header check; the exception is logged and no field is filled
        /// here.
        /// </summary>
        private void ParseFactoryData(byte[] bydata)
        {
            if (bydata != null)
            {
                try
                {
                    // Only a buffer that starts with these four bytes is parsed. Otherwise every
                    // value comes from the device's own report, as without a record.
                    if (bydata[0] == 0x67 && bydata[1] == 0x66 && bydata[2] == 0x43 && bydata[3] == 0x53)
                    {
                        this.mainboardSerialNumber = GetStrData(bydata, MainboardSign, 16);
                        // The mainboard serial is a fixed 16-byte read, and a result with fewer
                        // than 16 characters once NUL padding is removed is replaced. Example:
                        // "ABC" followed by thirteen NULs leaves 3 characters, so the device's
                        // mainboardSN is used.
                        if (String.IsNullOrEmpty(this.mainboardSerialNumber) || this.mainboardSerialNumber.Replace("\0", "").Length < 16)
                        {
                            this.mainboardSerialNumber = this.device.mainboardSN;
                        }
                        this.serialNumber = GetStrData(bydata, SeriNumSign, 0);
                        if (String.IsNullOrEmpty(this.serialNumber))
                        {
                            this.serialNumber = this.device.SerialNumber;
                        }
                        this.salesModel = GetStrData(bydata, SalesModelSign, 0);
                        if (String.IsNullOrEmpty(this.salesModel))
                        {
                            this.salesModel = this.device.salesModel;
                        }
                        this.salesAreaCode = GetStrData(bydata, RegionSign, 0);
                        if (String.IsNullOrEmpty(this.salesAreaCode))
                        {
                            this.salesAreaCode = this.device.regionInfo;
                        }
                        // The region name is looked up only when a code was found; otherwise
                        // salesArea keeps whatever it held before.
                        if (!String.IsNullOrEmpty(this.salesAreaCode)) this.salesArea = DeviceInfoData.GetSaleRegion(this.salesAreaCode);
                        this.modelNumber = GetStrData(bydata, ModelNumSign, 0);
                        if (String.IsNullOrEmpty(this.modelNumber))
                        {
                            this.modelNumber = device.modelNumber;
                        }
                        // The three address reads take six bytes each and come back already in
                        // colon-separated form.
                        this.wifiAddress = GetStrData(bydata, WIFISign, 6, true);
                        if (String.IsNullOrEmpty(this.wifiAddress))
                        {
                            this.wifiAddress = device.wifiAddress;
                        }
                        this.bluetoothAddress = GetStrData(bydata, BluetoothSign, 6, true);
                        if (String.IsNullOrEmpty(this.bluetoothAddress))
                        {
                            this.bluetoothAddress = device.bluetoothAddress;
                        }
                        // The value after EthernetSign fills cellularAddress.
                        this.cellularAddress = GetStrData(bydata, EthernetSign, 6, true);
                        if (String.IsNullOrEmpty(this.cellularAddress))
                        {
                            this.cellularAddress = device.cellularAddress;
                        }
                        // Component serials are stored by length and offset rather than inline, so
                        // they use GetStrDataFromAddress.
                        this.batterySerialNumber = GetStrDataFromAddress(bydata, BatterySign);
                        if (String.IsNullOrEmpty(this.batterySerialNumber))
                        {
                            this.batterySerialNumber = device.batterSeriNumber;
                        }
                        this.frontCamera = GetStrDataFromAddress(bydata, FrontCameraSign);
                        if (String.IsNullOrEmpty(this.frontCamera))
                        {
                            this.frontCamera = device.frontCamera;
                        }
                        this.rearCamera = GetStrDataFromAddress(bydata, BackCameraSign);
                        if (String.IsNullOrEmpty(this.rearCamera))
                        {
                            this.rearCamera = device.rearCamera;
                        }
                        this.screenSerialNumber = GetStrDataFromAddress(bydata, LCDSign);
                        if (String.IsNullOrEmpty(this.screenSerialNumber))
                        {
                            this.screenSerialNumber = device.screenSerialNumber;
                        }
                    }
                    else
                    {
                        // A buffer without the header falls back exactly as a missing record does.
                        this.SetFactoryValue();
                    }
                }
                catch (Exception ex)
                {
                    // A failure here keeps the fields set so far and skips the rest, with no
                    // fallback to the device's values.
                    ComHelper.Loger.WriteLine("ParseFactoryData failed: " + ex.Message, ComHelper.LogerLevel.Error);
                }
            }
        }
        #endregion

        #region 属性


        /// <summary>
        /// TouchID组件序列号
        /// </summary>
        public string TouchIDSerialNumber
        {
            get { return this.touchIDSerialNumber; }
            // Setters only overwrite the field; production dates already computed from it are not
            // recalculated.
            set { this.touchIDSerialNumber = value; }
        }

        /// <summary>
        /// 屏幕组件序列号
        /// </summary>
        public string ScreenSerialNumber
        {
            get { return this.screenSerialNumber; }
            set { this.screenSerialNumber = value; }
        }

        /// <summary>
        /// 前置摄像头
        /// </summary>
        public string FrontCamera
        {
            get { return this.frontCamera; }
            set { this.frontCamera = value; }
        }

        /// <summary>
        /// 后置摄像头
        /// </summary>
        public string RearCamera
        {
            get { return this.rearCamera; }
            set { this.rearCamera = value; }
        }

        /// <summary>
        /// 电池组件序列号
        /// </summary>
        public string BatterySerialNumber
        {
            get { return this.batterySerialNumber; }
            set { this.batterySerialNumber = value; }
        }


        /// <summary>
        /// 主板组件序列号
        /// </summary>
        public string MainboardSerialNumber
        {
            get { return this.mainboardSerialNumber; }
            set { this.mainboardSerialNumber = value; }
        }

        /// <summary>
        /// 序列号
        /// </summary>
        public string SerialNumber
        {
            get { return this.serialNumber; }
            set { this.serialNumber = value; }
        }

        /// <summary>
        /// WiFi地址
        /// </summary>
        public string WifiAddress
        {
            get { return this.wifiAddress; }
            set { this.wifiAddress = value; }
        }

        /// <summary>
        /// 蜂窝网络地址
        /// </summary>
        public string CellularAddress
        {
            get { return this.cellularAddress; }
            set { this.cellularAddress = value; }
        }

        /// <summary>
        /// 蓝牙地址
        /// </summary>
        public string BluetoothAddress
        {
            get { return this.bluetoothAddress; }
            set { this.bluetoothAddress = value; }
        }

        /// <summary>
        /// 型号编号
        /// </summary>
        public string ModelNumber
        {
            get { return this.modelNumber; }
            set { this.modelNumber = value; }
        }

        /// <summary>
        /// 销售地区
        /// </summary>
        public string SalesArea
        {
            // Derived from the region code during GetFactoryData; setting SalesAreaCode afterwards
            // does not update it.
            get { return this.salesArea; }
            set { this.salesArea = value; }
        }

        /// <summary>
        /// 销售型号
        /// </summary>
        public string SalesModel
        {
            get { return this.salesModel; }
            set { this.salesModel = value; }
        }

        /// <summary>
        /// 硬盘容量
        /// </summary>
        public Int64 DiskCapacity
        {
            get { return this.diskCapacity; }
            set { this.diskCapacity = value; }
        }

        /// <summary>
        /// 机器机框 颜色
        /// </summary>
        public string DeviceColor
        {
            get { return this.deviceColor; }
            set { this.deviceColor = value; }
        }

        /// <summary>
        /// 机器的机型
        /// </summary>
        public string DeviceModel
        {
            get { return this.deviceModel; }
            set { this.deviceModel = value; }
        }

        /// <summary>
        /// WiFi地址
        /// </summary>
        public string WiFiAddress
        {
            // Backed by the same field as WifiAddress, so setting either changes both.
            get { return this.wifiAddress; }
            set { this.wifiAddress = value; }
        }

        /// <summary>
        /// 销售地区编码
        /// </summary>
        public string SalesAreaCode
        {
            get { return this.salesAreaCode; }
            set { this.salesAreaCode = value; }
        }


        /// <summary>
        /// 主板生产日期
        /// </summary>
        public DateTime MainboardProductDate
        {
            // Read-only, like every date property here: only GetFactoryData fills it.
            get { return this.mainboardProDate; }
        }

        /// <summary>
        /// 机器生产日期
        /// </summary>
        public DateTime ProductDate
        {
            get
            {
                // A 12-character serial uses the device's own production date; any other length,
                // or no serial, uses the mainboard date, e.g. an 11-character serial returns
                // mainboardProDate.
                if(!string.IsNullOrEmpty(this.serialNumber) && this.serialNumber.Length == 12)
                    return this.device.productDate;
                else
                    return mainboardProDate;
            }            
        }

        /// <summary>
        /// 电池生产日期
        /// </summary>
        public DateTime BatteryProductDate
        {
            get { return this.batteryProductDate; }
        }

        /// <summary>
        /// 后摄像头生产日期
        /// </summary>
        public DateTime RearCameraProductDate
        {
            get { return this.rearCameraProDate; }
        }

        /// <summary>
        /// 前摄像头生产日期
        /// </summary>
        public DateTime FrontCameraProductDate
        {
            get { return this.frontCameraProDate; }
        }

        /// <summary>
        /// 屏生产日期
        /// </summary>
        public DateTime ScreenProductDate
        {
            get { return this.screenProDate; }
        }

        /// <summary>
        /// Touch ID生产日期
        /// </summary>
        public DateTime TouchIDProductDate
        {
            // May hold the rear camera's date instead of the one derived from the Touch ID serial,
            // as decided in CalcHardProductDate.
            get { return this.touchIDProDate; }
        }

        #endregion
    }
}
