using System;

namespace iOSDeviceManager.Connect
{
    /// <summary>
    /// 出厂信息
    /// </summary>
    public interface IDeviceFactoryInfo
    {
        //真实机型
        string DeviceModel { get; }

        //设备颜色
        string DeviceColor { get; }

        //存储容量
        long DiskCapacity { get; }

        //销售信息
        string SalesModel { get; }

        //销售地区
        string SalesArea { get; }

        //销售国家型号地区标识码
        string SalesAreaCode { get; }

        //设备型号
        string ModelNumber { get; }

        //蓝牙地址
        string BluetoothAddress { get; }

        //蜂窝地址
        string CellularAddress { get; }

        //WiFi地址
        string WiFiAddress { get; }

        //机身序列号
        string SerialNumber { get; }

        //主板序列号
        string MainboardSerialNumber { get; }

        //主板生产日期
        DateTime MainboardProductDate { get; }

        //电池序列号
        string BatterySerialNumber { get; }

        //电池生产日期
        DateTime BatteryProductDate { get; }

        //后置相机序列号
        string RearCamera { get; }

        //生产日期
        DateTime ProductDate { get; }

        //后置相机生产日期
        DateTime RearCameraProductDate { get; }

        //前置相机序列号
        string FrontCamera { get; }

        //前置相机生产日期
        DateTime FrontCameraProductDate { get; }

        //屏幕序列号
        string ScreenSerialNumber { get; }

        //屏幕生产日期
        DateTime ScreenProductDate { get; }

        //TouchID序列号
        string TouchIDSerialNumber { get; }

        //TouchID生产日期
        DateTime TouchIDProductDate { get; }
    }
}
