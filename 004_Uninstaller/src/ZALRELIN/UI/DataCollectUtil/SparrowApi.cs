/*
 * Declares P/Invoke bindings to the native data_api.dll. Its entry points use the cdecl convention
 * and take strings through the UTF8Marshaler custom marshaler, so managed text reaches native code
 * as UTF-8. Most bindings return a SparrowResult code; data_stop and data_event return nothing.
 * GetClientsign is the managed wrapper: it pins a buffer, lets get_clientsign fill it, and keeps a
 * random GUID string if the call fails or throws. TrackHostInfo is a plain property holder.
 */
using System;
using PublicUtils;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ZALRELIN.UI.DataCollectUtil
{
    /// <summary>
    /// Has the same property names as BaseDataInfo. UserDataCollectHelper fills BaseDataInfo and
    /// passes it to the native calls.
    /// </summary>
    public class TrackHostInfo
    {
        /// <summary>
        /// In BaseDataInfo the track id is chosen from the brand and becomes the first
        /// data_base_info argument.
        /// </summary>
        public String TrackId { get; set; }
        public String ClientId { get; set; }
        /// <summary>
        /// In BaseDataInfo the same value is sent to data_base_info as ToString(2), for example
        /// 10.0.
        /// </summary>
        public System.Version OSVersion { get; set; }
        public bool Is64BitOperatingSystem { get; set; }
        public String IPAddress { get; set; }
        public String MacAddress { get; set; }
        public String ScreenResolution { get; set; }
        public String SystemLanguage { get; set; }
        /// <summary>
        /// In BaseDataInfo this integer is sent unchanged as the tzone argument.
        /// </summary>
        public int SystemTimeZone { get; set; }
        public String ProductName { get; set; }
        public String ProductId { get; set; }
        public String AppVersion { get; set; }
        public String BrandName { get; set; }
        public String AppLanguage { get; set; }
        /// <summary>
        /// Spelled like BaseDataInfo.IsRegisted, where true is sent as Buy and false as Trial.
        /// </summary>
        public bool IsRegisted { get; set; }
        /// <summary>
        /// Its BaseDataInfo counterpart is converted to whole seconds since the Unix epoch before
        /// it is sent.
        /// </summary>
        public DateTime InstallTime { get; set; }
        public String ProductType { get; set; }
        public String AppDataDir { get; set; }
    }

    /// <summary>
    /// 采集数据api导出类，仅供C#程序使用
    /// </summary>
    public class SparrowApi
    {
        /// <summary>
        /// 初始化数据采集
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="brand"></param>
        /// <returns></returns>
        [DllImport("data_api.dll", EntryPoint = "data_init", CallingConvention = CallingConvention.Cdecl)]
        public static extern SparrowResult data_init(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]
            string dir, 
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]
            string brand
            );

        /// <summary>
        /// 关闭数据采集
        /// </summary>
        [DllImport("data_api.dll", EntryPoint = "data_stop", CallingConvention = CallingConvention.Cdecl)]
        public static extern void data_stop();

        /// <summary>
        /// 设置&amp;发送用户基础信息
        /// </summary>
        /// <param name="trackid"></param>
        /// <param name="pid"></param>
        /// <param name="pver"></param>
        /// <param name="tzone"></param>
        /// <param name="ip"></param>
        /// <param name="lang"></param>
        /// <param name="os_name"></param>
        /// <param name="os_ver"></param>
        /// <param name="os_bit"></param>
        /// <param name="os_lang"></param>
        /// <param name="install_time"></param>
        /// <param name="psource"></param>
        /// <param name="uid"></param>
        /// <returns></returns>
        [DllImport("data_api.dll", EntryPoint = "data_base_info", CallingConvention = CallingConvention.Cdecl)]
        public static extern SparrowResult data_base_info(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]string trackid,
            int pid,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]string pver,
            int tzone,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]string ip,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]string lang,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]string os_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]string os_ver,
            int os_bit,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]string os_lang,
            int install_time,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]string psource,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]string uid
        );

        /// <summary>
        /// 设置&amp;发送用户基础信息2
        /// </summary>
        /// <param name="base_info"></param>
        /// <returns></returns>
        [DllImport("data_api.dll", EntryPoint = "data_base_info2", CallingConvention = CallingConvention.Cdecl)]
        public static extern SparrowResult data_base_info2(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]
            string base_info
            );

        /// <summary>
        /// 设置用户扩展信息
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        [DllImport("data_api.dll", EntryPoint = "data_base_ext", CallingConvention = CallingConvention.Cdecl)]
        public static extern SparrowResult data_base_ext(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]
            string key,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]
            string val
            );

        /// <summary>
        /// 用户行为采集
        /// </summary>
        /// <param name="type"></param>
        /// <param name="action"></param>
        /// <param name="label"></param>
        /// <param name="value"></param>
        [DllImport("data_api.dll", EntryPoint = "data_event", CallingConvention = CallingConvention.Cdecl)]
        public static extern void data_event(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]string type,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]string action,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]string label = "",
            int value = 0);

        /// <summary>
        /// 用户行为采集-页面类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        [DllImport("data_api.dll", EntryPoint = "data_screen", CallingConvention = CallingConvention.Cdecl)]
        public static extern SparrowResult data_screen(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]
            string type
            );

        /// <summary>
        /// 用户行为采集-事件上报
        /// </summary>
        /// <param name="type"></param>
        /// <param name="time"></param>
        /// <param name="label"></param>
        /// <returns></returns>
        [DllImport("data_api.dll", EntryPoint = "data_count", CallingConvention = CallingConvention.Cdecl)]
        public static extern SparrowResult data_count(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]
            string type, 
            int time,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]
            string label
            );

        /// <summary>
        /// 错误收集上报
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="level"></param>
        /// <param name="label"></param>
        /// <param name="stack"></param>
        /// <returns></returns>
        [DllImport("data_api.dll", EntryPoint = "data_err_trace", CallingConvention = CallingConvention.Cdecl)]
        public static extern SparrowResult data_err_trace(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]
            string desc,
            int level,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]
            string label,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]
            string stack
            );

        /// <summary>
        /// 用户体验数据采集接口
        /// </summary>
        /// <param name="type"></param>
        /// <param name="action"></param>
        /// <param name="properties"></param>
        /// <returns></returns>
        [DllImport("data_api.dll", EntryPoint = "data_experience", CallingConvention = CallingConvention.Cdecl)]
        public static extern SparrowResult data_experience(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]
            string type,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]
            string action, 
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]
            string properties
            );

        /// <summary>
        /// 开关热点数据收集
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        [DllImport("data_api.dll", EntryPoint = "data_changestate", CallingConvention = CallingConvention.Cdecl)]
        public static extern SparrowResult data_changestate(
            int flag
            );

        /// <summary>
        /// 获取摘要信息，用于上层数据加密和解密
        /// </summary>
        /// <param name="clientsign">输出参数</param>
        /// <param name="out_len"></param>
        /// <param name="original"></param>
        /// <returns></returns>
        [DllImport("data_api.dll", EntryPoint = "get_clientsign", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern SparrowResult get_clientsign(byte* clientsign, int out_len, bool original = true);

        /// <summary>
        /// 获取clentsign字符串
        /// </summary>
        /// <returns></returns>
        public unsafe static string GetClientsign()
        {
            // The fallback is a fresh GUID. A failed call still yields a non-empty string, but a
            // different one each time.
            string clientsign = Guid.NewGuid().ToString();
            try
            {
                // 512 bytes is the size passed to native code as out_len. The array starts zeroed,
                // so any bytes native code does not write stay zero.
                int bufferLen = 512;
                byte[] buffer = new byte[bufferLen];
                // fixed pins the array, so the garbage collector cannot move it while native code
                // writes through the pointer.
                fixed (byte* ptrBuffer = buffer)
                {
                    // original is passed as true explicitly, the same as the declaration's
                    // default.
                    var ret = get_clientsign(ptrBuffer, bufferLen, true);
                    // Any other SparrowResult leaves the GUID in place.
                    if (ret == SparrowResult.Success)
                    {
                        // The buffer is read only when the native call reports Success.
                        clientsign = UTF8Marshaler.StringFromUTF8(new IntPtr((void*)ptrBuffer));
                    }
                }
            }
            catch (Exception)
            {
            }

            // Exceptions are swallowed above, including DllNotFoundException or
            // EntryPointNotFoundException when data_api.dll or the export cannot be loaded. The
            // caller gets the GUID instead of an exception.
            return clientsign;
        }
    }
}
