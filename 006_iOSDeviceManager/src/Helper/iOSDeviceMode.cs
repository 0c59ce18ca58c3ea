using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace iOSDeviceManager.Helper
{
    /// <summary>
    /// iOS设备类型
    /// </summary>
    [Flags]
    public enum iOSDeviceMode
    {
        /// <summary>
        /// 未知状态
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Wtf模式(NU、NG)
        /// </summary>
        WTF,

        /// <summary>
        /// DFU模式
        /// </summary>
        DFU,

        /// <summary>
        /// 恢复模式(RU、Recovery、Fubar)
        /// </summary>
        Recovery,

        /// <summary>
        /// 还原模式
        /// </summary>
        Restore,

        /// <summary>
        /// 正常状态
        /// </summary>
        Normal
    }

    /// <summary>
    /// 连接类型
    /// </summary>
    public enum connection_type
    {
        /// <summary>
        /// usbmux
        /// </summary>
        [Obfuscation]
        CONNECTION_USBMUXD = 1
    }

    /// <summary>
    /// 连接
    /// </summary>
    public struct idevice_connection_t
    {
        /// <summary>
        /// Marshaled as an ANSI string, unlike the custom wide marshaling used for paths.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string udid;
        /// <summary>
        /// CONNECTION_USBMUXD, 1, is the only defined value.
        /// </summary>
        public connection_type type;
        /// <summary>
        /// Native pointer, owned on the native side.
        /// </summary>
        public IntPtr data;
        /// <summary>
        /// Struct layout is sequential by default, so field order must match the native struct.
        /// </summary>
        public ssl_data_t ssl_data;
    }
}
