using System;

namespace iOSDeviceManager.Connect
{
    /// <summary>
    /// Inherits disk, battery and CPU members; DeviceColor, DiskCapacity and the serial and date
    /// members repeat names from IDeviceFactoryInfo, so an implementer of both must keep them
    /// separate or consistent.
    /// </summary>
    public interface IDeviceVerificationDetails : IDeviceDiskInfo, IDeviceBatteryInfo, IDeviceCPUInfo
    {
        /// <summary>
        /// 设备渠道
        /// </summary>
        DeviceChannel Devicechnnel { get; }

        /// <summary>
        /// ECID
        /// </summary>
        string ECID { get; }

        /// <summary>
        /// 机身颜色
        /// </summary>
        string DeviceColor { get; }

        /// <summary>
        /// 机身存储容量
        /// </summary>
        long DiskCapacity { get; }

        /// <summary>
        /// 销售机型
        /// </summary>
        string SalesModel { get; }

        /// <summary>
        /// 销售地区
        /// </summary>
        string SalesArea { get; }

        /// <summary>
        /// 销售国家型号地区标识码
        /// </summary>
        string SalesAreaCode { get; }

        /// <summary>
        /// 设备型号
        /// </summary>
        string ModelNumber { get; }

        /// <summary>
        /// 蓝牙地址
        /// </summary>
        string BluetoothAddress { get; }

        /// <summary>
        /// 蜂窝地址
        /// </summary>
        string CellularAddress { get; }

        /// <summary>
        /// WiFi地址
        /// </summary>
        string WiFiAddress { get; }

        /// <summary>
        /// 机身序列号
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// 主板序列号
        /// </summary>
        string MainboardSerialNumber { get; }

        /// <summary>
        /// 主板生产日期
        /// </summary>
        DateTime MainboardProductDate { get; }

        /// <summary>
        /// 后置相机序列号
        /// </summary>
        string RearCamera { get; }

        /// <summary>
        /// 后置相机生产日期
        /// </summary>
        DateTime RearCameraProductDate { get; }

        /// <summary>
        /// 前置相机序列号
        /// </summary>
        string FrontCamera { get; }

        /// <summary>
        /// 前置相机生产日期
        /// </summary>
        DateTime FrontCameraProductDate { get; }

        /// <summary>
        /// 屏幕序列号
        /// </summary>
        string ScreenSerialNumber { get; }

        /// <summary>
        /// 屏幕生产日期
        /// </summary>
        DateTime ScreenProductDate { get; }

        /// <summary>
        /// TouchID认证模块序列号
        /// </summary>
        string TouchIDSerialNumber { get; }

        /// <summary>
        /// TouchID认证模块生产日期
        /// </summary>
        DateTime TouchIDProductDate { get; }

        /// <summary>
        /// 生产日期
        /// </summary>
        DateTime ProductDate { get; }

        /// <summary>
        /// 原厂名称
        /// </summary>
        string ProductFactory { get; }

        /// <summary>
        /// 环境光程序
        /// </summary>
        string AmbientLight { get; }

        /// <summary>
        /// 距离传感器
        /// </summary>
        string DistanceSensor { get; }

        /// <summary>
        /// 万向振动器 
        /// </summary>
        string VibratorNumber { get; }

        /// <summary>
        /// 手机上盖序列号
        /// </summary>
        string CoverBoardNumber { get; }

        /// <summary>
        /// 设备型号
        /// </summary>
        string DeviceModel { get; }

        /// <summary>
        /// WiFi模块厂商
        /// </summary>
        string WiFiVendor { get; }

        /// <summary>
        /// WiFi模块序列号
        /// </summary>
        string WiFiSerialNumber { get; }

        /// <summary>
        /// 存储总量
        /// </summary>
        long TotalDisk { get; }

        /// <summary>
        /// 系统容量
        /// </summary>
        long SystemCapacityDisk { get; }

        /// <summary>
        /// 数据可用
        /// </summary>
        long DataAvailableDisk { get; }

        /// <summary>
        /// 触控屏幕类型
        /// </summary>
        string DotMatrix { get; }

        /// <summary>
        /// 红外摄像头
        /// </summary>
        string InfraredCamera { get; }

        /// <summary>
        /// 越狱状态
        /// </summary>
        bool IsJailbroken { get; }

        /// <summary>
        /// 激活状态
        /// </summary>
        bool IsActivated { get; }

        /// <summary>
        /// 使用Apple ID锁状态
        /// </summary>
        bool IsAppleIDLock { get; }

        /// <summary>
        /// 使用SIMCard锁状态
        /// </summary>
        bool IsSIMCardLock { get; }

        /// <summary>
        /// 强制重启
        /// </summary>
        int ForceReboot { get; }
    }
}
