using System.Drawing;

namespace iOSDeviceManager.Connect
{
    /// <summary>
    /// Identity and appearance fields; DeviceEnclosureColor is a System.Drawing.Color, while
    /// DeviceColor is a string.
    /// </summary>
    public interface IIOSDeviceBaseInfo
    {
        /// <summary>
        /// 产品类名
        /// </summary>
        string DeviceClassName { get; }

        /// <summary>
        /// 设备名称
        /// </summary>
        string DeviceName { get; }

        /// <summary>
        /// 产品类型
        /// </summary>
        string ProductType { get; }

        /// <summary>
        /// Has no comment of its own, unlike ProductType and DeviceName.
        /// </summary>
        string Product { get; }

        /// <summary>
        /// 设备唯一识别码
        /// </summary>
        string UniqueDeviceID { get; }

        /// <summary>
        /// 设备颜色
        /// </summary>
        string DeviceColor { get; }

        /// <summary>
        /// 机箱颜色
        /// </summary>
        Color DeviceEnclosureColor { get; }
    }
}
