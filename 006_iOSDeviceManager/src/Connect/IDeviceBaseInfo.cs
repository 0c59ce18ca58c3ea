using System;
using ComHelper.AsyncTaskHelper;

namespace iOSDeviceManager.Connect
{
    /// <summary>
    /// IOS设备基本信息
    /// </summary>
    public interface IDeviceBaseInfo
    {
        //设备ID
        string Id { get; }

        //设备号码/唯一消息名
        string PSN { get; }

        /// <summary>
        /// Counterpart of PSN with no comment of its own in the shown code.
        /// </summary>
        string OriginalPSN { get; }

        //设备名称/友好名
        string FriendlyName { get; set; }

        //设备显示名称
        string DisplayName { get; }

        //别名
        string Alias { get; }

        //品牌
        string Brand { get; set; }

        //厂商
        string Manufacturer { get; set; }

        //型号
        string Model { get; set; }

        //互联网地址
        string Address { get; set; }

        //互联网端口
        int Port { get; set; }

        //平台名称/操作系统
        MobilePlatformID OSPlatform { get; }

        //平台版本号
        Version OSVersion { get; }

        /// <summary>
        /// 12X12小图标文件名
        /// </summary>
        string SmallIcon { get; set; }

        /// <summary>
        /// 64X64大图标文件名
        /// </summary>
        string LargeIcon { get; set; }

        /// <summary>
        /// 获取缓存的64X64大图标文件名
        /// </summary>
        string CachedLargeIcon { get; }

        /// <summary>
        /// 备用图标
        /// </summary>
        string[] AlternateImages { get; }

        /// <summary>
        /// 是否未知设备/不受支持的设备
        /// </summary>
        bool IsUnknown { get; }

        /// <summary>
        /// 厂商是否已经识别
        /// </summary>
        bool ManufacturerDetected { get; }

        /// <summary>
        /// 型号是否已经识别
        /// </summary>
        bool ModelDetected { get; }

        /// <summary>
        /// 设备工作模式
        /// </summary>
        DeviceWorkingMode WorkingMode { get; set; }

        /// <summary>
        /// 获取原始厂商名称
        /// </summary>
        string OriginalManufacturer { get; }

        /// <summary>
        /// 获取原始型号
        /// </summary>
        string OriginalProduct { get; }

        /// <summary>
        /// 异步请求64X64大图标文件
        /// </summary>
        /// <param name="completed"></param>
        /// <param name="userState"></param>
        /// <returns></returns>
        IAsyncTask LoadLargeImage(SyncCompletedHandler completed, object userState);

        /// <summary>
        /// 设备信息变更事件
        /// </summary>
        event EventHandler Changed;
    }

}
