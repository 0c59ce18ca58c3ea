/*
 * Declares public managed entry points into iOSDevice.dll for several areas: device discovery and
 * connect notifications, device handle lifetime, recovery mode, pairing and value queries, service
 * connections, a property-list service client, low-level mobilebackup2 messaging and the
 * installation proxy. CreateiDevice yields the device pointer that service start, pairing, value
 * copy, reboot and backup calls take. Those calls yield connection or client pointers, which the
 * send and receive calls take until the matching stop, disconnect or release call. Plist results
 * come back as native pointers, and the wrappers at the end turn them into NSDictionary through
 * PListHelper. The same wrappers fold native failures into false, null or an empty string.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ComHelper;
using DataType = ComHelper.DataType;

namespace iOSDeviceManager.Helper {
    /// <summary>
    /// 说明：API类
    /// </summary>
    public static class LibMobileAPI {
        #region 逻辑模块名

        /// <summary>
        /// Same library name as BackupAPI uses; changing it here rebinds every import in this class
        /// only.
        /// </summary>
        private const string MobileDeviceName = "iOSDevice.dll";

        #endregion

        #region lib公共接口
        /// <summary>
        /// 获取设备列表
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern idevice_error_t GetDevicesList();

        /// <summary>
        /// The delegate is marshalled to a native function pointer, and the runtime keeps a
        /// delegate alive only for the length of the call. A caller expecting later notifications
        /// has to hold its own reference to the delegate until AMDStopListen returns.
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "StartListen", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern idevice_error_t AMDStartListen(DeviceNotificationCallback connectNotify, IntPtr user_data);

        /// <summary>
        /// Takes no arguments; nothing identifies which registration to stop.
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "StopListen", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern idevice_error_t AMDStopListen();

        /// <summary>
        /// 创建iDevice
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern idevice_error_t CreateiDevice(string uuid, out IntPtr device);

        /// <summary>
        /// 销毁iDevice
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern idevice_error_t DestoryiDevice(IntPtr device);

        /// <summary>
        /// 恢复模式
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern idevice_error_t AMDEnterRecovery(IntPtr device);

        /// <summary>
        /// Works from the uuid string instead of a device pointer and returns a plain int, so its
        /// result is not mapped onto idevice_error_t.
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "AMDEnterRecoveryEx", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AMDeviceEnterRecoveryEx(string uuid);

        /// <summary>
        /// Also keyed by uuid with an int result, like AMDeviceEnterRecoveryEx.
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AMDExitRecovery(string uuid);
       
        /// <summary>
        /// 启动指定的服务
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "StartServiceEx", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern idevice_error_t AMDStartService(IntPtr device, string service_name, out IntPtr client);

        /// <summary>
        /// 停止指定的服务
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "StopService", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern idevice_error_t AMDStopService(IntPtr servicedevice);

        /// <summary>
        /// 获取Device的ECID
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern ulong AMDeviceGetECID(string uuid);

        /// <summary>
        /// 获取Device的mode
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AMDeviceGetDeviceMode(string uuid);

        /// <summary>
        /// 连接服务
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern idevice_error_t AMDConnected(IntPtr device, UInt16 port, out IntPtr connection);

        /// <summary>
        /// 发起配对请求
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern lockdownd_error_t AMDPair(IntPtr device);

        /// <summary>
        /// 发起配对验证
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern lockdownd_error_t AMDValidatePair(IntPtr device);

        /// <summary>
        /// 断开服务及清除申请的内存
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern idevice_error_t AMDDisConnected(IntPtr connection);

        /// <summary>
        /// 重启设备
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern idevice_error_t AMDReboot(IntPtr device, cmd_mode cmd);
        #endregion

        /// <summary>
        /// 服务发送接口
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern idevice_error_t AMDConnectionSend(IntPtr connection, byte[] data, uint len, out uint sent_bytes);

        /// <summary>
        /// 服务的接收接口: the native side fills the caller's buffer of len bytes
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern idevice_error_t AMDConnectionRecv(IntPtr connection, [Out] byte[] data, uint len, out uint recv_bytes, uint timeout);

        /// <summary>
        /// 获取设备的plist信息
        /// </summary>
		[DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AMDCopyDeviceValue(IntPtr device, out IntPtr plist);

        /// <summary>
        /// Copies the value of one key inside domain into a native plist. The bool reports success,
        /// and plist is only to be read when it is true.
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AMDCopyDeviceDomainKeyValue(IntPtr device, string domain, string key, out IntPtr plist);

        /// <summary>
        /// Copies a whole domain; AMDeviceCopyDicValue and AMDeviceCopyValue both call this and
        /// then convert the pointer with PListHelper.
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AMDCopyDeviceDomainValue(IntPtr device, string domain, out IntPtr plist);

        #region 属性列表接口
        /// <summary>
        /// 对属性列表服务的封装
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern property_list_service_error_t ConvertToPropertyService(IntPtr device, IntPtr lockservice, out IntPtr service_client);

        /// <summary>
        /// Releases the client handle that ConvertToPropertyService produced from a started service
        /// pointer; the send, receive and SSL calls below all take that same handle.
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern property_list_service_error_t ReleasePropertyService(IntPtr client);

        /// <summary>
        /// Sends the plist handle in XML encoding, while SendBinaryPlistByPropertyService sends the
        /// same kind of handle in binary encoding.
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern property_list_service_error_t SendXmlPlistByPropertyService(IntPtr client, IntPtr plist);

        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern property_list_service_error_t SendBinaryPlistByPropertyService(IntPtr client, IntPtr plist);

        /// <summary>
        /// Has no timeout parameter, unlike ReceiveByPropertyServiceWithTimeout; both hand back the
        /// received message as a native plist pointer.
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern property_list_service_error_t ReceiveByPropertyService(IntPtr client, out IntPtr plist);

        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern property_list_service_error_t ReceiveByPropertyServiceWithTimeout(IntPtr client, out IntPtr plist, uint timeout);

        /// <summary>
        /// Switches the client's link to SSL; DisableSslByPropertyService switches it back, each
        /// taking only the client handle.
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern property_list_service_error_t EnableSslByPropertyService(IntPtr client);

        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern property_list_service_error_t DisableSslByPropertyService(IntPtr client);
        #endregion

        #region iOSDevice.h mobilebackup接口
        
        /// <summary>
        /// Opens the mobilebackup2 connection; the pointer it returns is what CheckMobileBackup and
        /// the request, send, receive, response and stop imports below take.
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern mobilebackup2_error_t StartMobileBackup2Service(IntPtr device, out IntPtr connection);
        
        /// <summary>
        /// 检查MobileBackup是否支持当前的版本
        /// 传入连接deviceLink
        /// </summary>
        /// <returns>The mobile backup.</returns>
        /// <param name="connection">Connection.</param>
        /// <param name="versions">Versions.</param>
        /// <param name="count">Count.</param>
        /// <param name="remote_version">Remote version.</param>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern mobilebackup2_error_t CheckMobileBackup(IntPtr connection, [MarshalAs(UnmanagedType.LPArray)]double[] versions, byte count, out double remote_version);

        /// <summary>
        /// 发送一个MobileBackupRequest操作
        /// 其中cmd对应于DataType.Command
        /// 如DLUpload, DLDelete, DLDirCreate, DLCopyItem等, 详情见DataType.Command
        /// 其中uuid为设备的唯一id, 不能为空, 该参数一般和dirctory相关, 而srcid一般和relativepath相关
        /// 例如DLDirCreate命令需传入dirctory是新目录的父目录, 而srcid为该父目录的相对目录
        /// 而DLCopyItem命令需传入dirctory为新目录的父目录, uuid为新目录的名称， srcid为该父目录的相对目录
        /// </summary>
        /// <returns>The backup request.</returns>
        /// <param name="connection">Connection.</param>
        /// <param name="cmd">Cmd.</param>
        /// <param name="uuid">Target identifier.</param>
        /// <param name="srcid">Source identifier.</param>
        /// <param name="options">Options.</param>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		public static extern mobilebackup2_error_t MobileBackupRequest(IntPtr connection, string cmd, string uuid, string srcid, IntPtr options);

        /// <summary>
        /// send_bytes reports the count the native side sent, separately from len.
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		public static extern mobilebackup2_error_t MobileBackupSend(IntPtr connection, byte[] data, uint len, out uint send_bytes);

        /// <summary>
        /// Private, so only SendPacketFile calls it. dir and filepath go through ComHelper's
        /// WSTRMarshaler custom marshaler, while other string parameters here use default
        /// marshalling. SendPacketFile reads a zero result as success and errorplist as the failure
        /// details.
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern int MobileBackupSendFile(IntPtr connection, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.WSTRMarshaler,ComHelper")]string dir, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.WSTRMarshaler,ComHelper")]string filepath, out IntPtr errorplist);

        /// <summary>
        /// Sends a single int value over the connection with no other payload.
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern mobilebackup2_error_t MobileBackupSendInt(IntPtr connection, int sign);

        /// <summary>
        /// Unlike AMDConnectionRecv, the data comes back as a pointer supplied by the native side,
        /// not in a caller buffer. recv_bytes gives how many bytes at that pointer are valid.
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern mobilebackup2_error_t MobileBackupRecvBuffer(IntPtr connection, uint len, out IntPtr data, out uint recv_bytes);

        /// <summary>
        /// Reads only a length into len, with no payload.
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern mobilebackup2_error_t MobileBackupRecvLength(IntPtr connection, out uint len);

        /// <summary>
        /// Returns both the message plist pointer and the message name as a managed string.
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		public static extern mobilebackup2_error_t MobileBackupRecvMessage(IntPtr connection, out IntPtr msgplist, out string dlmsg);

        /// <summary>
        /// Closes the connection from StartMobileBackup2Service.
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern mobilebackup2_error_t MobileBackupStop(IntPtr connection);

        /// <summary>
        /// The MobileBackupResponseStatus family each send one status reply and differ only in
        /// payload. Here it is a code, a string and a plist pointer. The following imports send a
        /// code alone, nothing, a code with a string, a code with a ulong, or a code with text and
        /// a file name.
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		public static extern mobilebackup2_error_t MobileBackupResponseStatus(IntPtr connection, int status_code, string status1, IntPtr status2);

        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		public static extern mobilebackup2_error_t MobileBackupResponseStatusCode(IntPtr connection, int status_code);

        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern mobilebackup2_error_t MobileBackupResponseStatusEmptyParameterString(IntPtr connection);

        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern mobilebackup2_error_t MobileBackupResponseStatusCodeStatusString(IntPtr connection, int status_code, string status2);

        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern mobilebackup2_error_t MobileBackupResponseStatusCodeStatusUInt64(IntPtr connection, int status_code, ulong status2);

        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern mobilebackup2_error_t MobileBackupResponseStatusErrorStatus(IntPtr connection, int statuscode, string statustext, string filename);

        #region Backup(old)
        
        /// <summary>
        /// No EntryPoint is set, so this binds the export named after the method, Backup, which
        /// BackupAPI.Backup also names explicitly. This declaration passes no result callback. The
        /// delegate lifetime rule noted at AMDStartListen applies to callback.
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
    public static extern void Backup(IntPtr device, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.WSTRMarshaler,ComHelper")] string savepath, string uuid, BackupProgress callback);
        /// <summary>
        /// Also binds by method name, to the Restore export. Here restore_all comes before the
        /// callback, while BackupAPI.Restore places it last, after the result callback.
        /// </summary>
        [DllImport(MobileDeviceName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Restore(IntPtr device, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.WSTRMarshaler,ComHelper")] string savepath, string uuid, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.WSTRMarshaler,ComHelper")] string password, bool restore_all, BackupProgress callback);
        #endregion
        #endregion

        #region
        /// <summary>
        /// 线程不安全
        /// </summary>
        /// <returns>The install proxy service start.</returns>
        /// <param name="device">Device.</param>
        /// <param name="installproxyhandle">Installproxyhandle.</param>
        [DllImport(MobileDeviceName, EntryPoint = "MobileInstallProxyServiceStart", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern instproxy_error_t AMDInstallProxyServiceStart(IntPtr device, out IntPtr installproxyhandle);

        /// <summary>
        /// Ends the handle from AMDInstallProxyServiceStart; the lookup, browse, install and
        /// uninstall calls all take that handle before this.
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "MobileInstallProxyServiceStop", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern instproxy_error_t AMDInstallProxyServiceStop(IntPtr installproxyhandle);

        /// <summary>
        /// appids is marshalled as an array of native string pointers, and the result comes back as
        /// a native plist pointer for the caller to convert.
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "MobileInstallProxyServiceLookup", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern instproxy_error_t AMDInstallProxyServiceLookup(IntPtr installproxyhandle, string[] appids, out IntPtr resultplist);

        /// <summary>
        /// type selects the category of apps listed, and the list arrives as a plist pointer.
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "MobileInstallProxyServiceBrowseApps", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern instproxy_error_t AMDInstallProxyServiceBrowseApps(IntPtr installproxyhandle, AppType type, out IntPtr resultplist);

        /// <summary>
        /// ipa is passed as a string, and the native outcome arrives through result as a pointer.
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "MobileInstallProxyServiceInstall", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern instproxy_error_t AMDInstallProxyServiceInstall(IntPtr installproxyhandle, string ipa, out IntPtr result);

        [DllImport(MobileDeviceName, EntryPoint = "MobileInstallProxyServiceUnInstall", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern instproxy_error_t AMDInstallProxyServiceUnInstall(IntPtr installproxyhandle, string appid, out IntPtr result);
        #endregion
        #region lib自封装接口
        /// <summary>
        /// Bridges the private MobileBackupSendFile. A zero result returns true with error left
        /// null. Any other result converts errorplist into error and returns false; for example, a
        /// native result of 1 makes error the dictionary built from the plist the native call
        /// wrote.
        /// </summary>
        public static bool SendPacketFile(IntPtr backupclient, string dir, string sendfilepath, out DataType.NSDictionary error) {
            IntPtr errorplist = System.IntPtr.Zero;
            // An out parameter must be set on every path, so error starts as null and stays null
            // on success.
            error = null;
            if (MobileBackupSendFile(backupclient, dir, sendfilepath, out errorplist) == 0) {
                return true;
            } else {
                // The error plist is only converted on a failing result; on success it is ignored.
                error = PListHelper.PtrToNSDictionary(errorplist);
                return false;
            }
        }
        /// <summary>
        /// 获取ios设备的plist信息, 当domain为空时取所有信息
        /// </summary>
        /// <returns>The copy dic value.</returns>
        /// <param name="device">Device.</param>
        /// <param name="domain">Domain.</param>
        public static DataType.NSDictionary AMDeviceCopyDicValue(IntPtr device, string domain) {
            // A non-empty domain copies only that domain, while null or an empty string copies
            // every value the device reports. In both branches a false return from the native copy
            // falls through to null, so null means the copy failed. For example, domain "" takes
            // the AMDCopyDeviceValue branch.
            IntPtr infoplist;
            if (!string.IsNullOrEmpty(domain)) {
                if (AMDCopyDeviceDomainValue(device, domain, out infoplist)) {
                    return PListHelper.PtrToNSDictionary(infoplist);
                }
            } else {
                if (AMDCopyDeviceValue(device, out infoplist)) {
                    return PListHelper.PtrToNSDictionary(infoplist);
                }
            }
            return null;
        }
        /// <summary>
        /// 获取ios设备指定domain下key的值, 返回string
        /// </summary>
        /// <returns>The copy str value.</returns>
        /// <param name="device">Device.</param>
        /// <param name="domain">Domain.</param>
        public static string AMDeviceCopyStrValue(IntPtr device, string domain, string key) {
            // Any exception raised while copying or converting is caught, logged through Loger and
            // turned into an empty string.
            try {
                // AMDeviceCopyValue already returns an empty string when the domain copy fails, so
                // that case reaches the caller as an empty string too.
                object result = AMDeviceCopyValue(device, domain, key);
                // A null value skips to the empty-string return below.
                if (result != null) {
                    // The as cast yields null, not an empty string, when the value exists but is
                    // not a string, for example a number stored under key.
                    return result as string;
                }
            } catch(Exception e) {
                Loger.WriteLine("AMDeviceCopyStrValue failed:", e);
            }
            return string.Empty;
        }

        /// <summary>
        /// Copies the whole domain through AMDCopyDeviceDomainValue and indexes the result with
        /// key, rather than calling AMDCopyDeviceDomainKeyValue for the single key. domain is
        /// passed as given, with none of the null or empty check that AMDeviceCopyDicValue makes. A
        /// failed copy returns string.Empty instead of null, so the object result is a string in
        /// that case.
        /// </summary>
        public static object AMDeviceCopyValue(IntPtr device, string domain, string key) {
            IntPtr infoplist;
            if (AMDCopyDeviceDomainValue(device, domain, out infoplist)) {
                DataType.NSDictionary dic = PListHelper.PtrToNSDictionary(infoplist);
                return dic[key];
            } else return string.Empty;
        }
        #endregion
    }
}
