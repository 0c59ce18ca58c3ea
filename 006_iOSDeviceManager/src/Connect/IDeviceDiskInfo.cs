/*
 * Read-only storage details of a device, each given as a string: type, firmware version, chip,
 * vendor, model and controller.
 */
namespace iOSDeviceManager.Connect
{
    public interface IDeviceDiskInfo
    {
        //存储方式
        string DiskType { get; }

        //固件版本
        string DiskFirwareVersion { get; }

        //芯片型号
        string DiskChipID { get; }
         
        //制造商
        string DiskVendorName { get; }

        //型号
        string DiskMarketingName { get; }

        //存储主控
        string DiskChipset { get; }
    }
}
