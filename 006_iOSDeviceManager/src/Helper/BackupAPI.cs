/*
 * Declares managed entry points into the native iOSDevice.dll for the mobilebackup2 backup
 * protocol, plus one managed helper for sending dictionaries. StartBackupService turns a device
 * handle into a backup client pointer. Every message, raw-data, request and status call after that
 * takes the same pointer until FreeBackupService releases it. Messages go out either as plist
 * handles or as plain strings. They come back either as a plist handle with a message name, or as
 * bytes written into a caller buffer. Backup and Restore run a whole operation natively and report
 * progress and results through delegates.
 */
using System;
using System.Runtime.InteropServices;
using ComHelper;
using DataType = ComHelper.DataType;

namespace iOSDeviceManager.Helper {
    /// <summary>
    /// Internal, so only this assembly binds through it. Each import maps a managed name to a
    /// differently named export through EntryPoint, for example StartBackupService to
    /// Backup2StartService. ExactSpelling stops the runtime from trying suffixed variants of those
    /// export names.
    /// </summary>
    internal static class BackupAPI {
        /// <summary>
        /// Library name the runtime resolves on the first call into any import here. LibMobileAPI
        /// declares the same value, so both classes bind to one native module.
        /// </summary>
        private const string MobileDeviceName = "iOSDevice.dll";

        /// <summary>
        /// 启动备份服务
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "Backup2StartService", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern mobilebackup2_error_t StartBackupService(idevice_t device, out IntPtr backupclient);

        /// <summary>
        /// 释放备份服务
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "Backup2FreeService", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern mobilebackup2_error_t FreeBackupService(IntPtr backupclient);

        /// <summary>
        /// 发送同步消息, 其中option一般对应为plist格式
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "Backup2SendMessage", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern mobilebackup2_error_t SendBackupMessage(IntPtr backupclient, string message, IntPtr options);

        /// <summary>
        /// 接收备份消息, 返回对应消息和plist值
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "Backup2ReceiveMessage", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern mobilebackup2_error_t ReceiveBackupMessage(IntPtr backupclient, out IntPtr msg_plist, out string msg);

        /// <summary>
        /// 发送对应原始消息, 消息并不为plist格式
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "Backup2SendRaw", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern mobilebackup2_error_t SendBackupRawMessage(IntPtr backupclient, string message, IntPtr options);

        /// <summary>
        /// 接收备份原始消息: the native side fills the caller's buffer of length bytes
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "Backup2ReceiveRaw", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern mobilebackup2_error_t ReceiveBackupRawMessage(IntPtr backupclient, [Out] byte[] data, uint length, out uint bytes);

        /// <summary>
        /// 发送一个请求到设备端, 一般需要发送源文件和备份标志, 
        /// 如Backup, Restore, Info, ChangePw以及EnableCloudBackup
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "Backup2SendRequest", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern mobilebackup2_error_t SendBackupRequest(IntPtr client, string request, string target_identifier, string source_identifier, IntPtr options);

        /// <summary>
        /// 发送状态响应, status1参照mobilebackup2.h的定义
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "Backup2SendStatusResponse", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern mobilebackup2_error_t SendBackupStatusResponse(IntPtr client, int status_code, string status1, IntPtr status2);

        /// <summary>
        /// Same reply as SendBackupStatusResponse but with no plist argument, so only the code and
        /// the text string cross into native code.
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "Backup2SendStatusResponseEx", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern mobilebackup2_error_t SendBackupStatusResponseEx(IntPtr client, int status_code, string status1);

        /// <summary>
        /// Takes the client handle alone; no status code or text is supplied from managed code.
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "Backup2SendStatusResponseEx2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern mobilebackup2_error_t SendBackupStatusResponseEx2(IntPtr client);

        /// <summary>
        /// 与设备进行版本交换, 在调用StartBackupService方法后, 调用该方法确保同一备份版本
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "Backup2VersionExchange", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern mobilebackup2_error_t BackupVersionExchange(IntPtr client);

        /// <summary>
        /// 发起备份请求, 传入进度回调函数
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "Backup", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Backup(IntPtr device, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.WSTRMarshaler, ComHelper")] string savepath, string uuid, BackupProgress callback, BackupResult resultCallBack);

        /// <summary>
        /// 发起恢复请求, 传入进度回调函数
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "Restore", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Restore(IntPtr device, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.WSTRMarshaler, ComHelper")] string savepath, string uuid, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.WSTRMarshaler, ComHelper")] string password, BackupProgress callback, BackupResult resultCallBack, bool restore_all);

        /// <summary>
        /// Serializes option with PListConvert into plist bytes and hands those bytes and their
        /// length to PListHelper.ToLibPList to get a native plist handle. It then sends that handle
        /// under message through SendBackupMessage and returns its error code unchanged.
        /// </summary>
        public static mobilebackup2_error_t SendPacketMessage(IntPtr backupclient, string message, DataType.NSDictionary option) {
            var bytes = DataType.PListConvert.ToPlist(option);
            // The length is the array's int Length widened to ulong, so it is never negative; a
            // 200-byte serialization passes 200.
            var plist = PListHelper.ToLibPList(bytes, (ulong)bytes.Length);
            return SendBackupMessage(backupclient, message, plist);
        }
    }
}
