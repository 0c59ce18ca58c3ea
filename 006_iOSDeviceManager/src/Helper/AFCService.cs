/*
 * Declares P/Invoke bindings into the native device library for path-based file and folder work on
 * a device, plus the enums those calls exchange. A session starts with AFCStartService, which
 * yields a client pointer that every other call takes, and ends with AFCFreeService. AFCOpenFile
 * adds a file handle that the read, write, tell, seek and lock calls use with the same client
 * until AFCCloseFile. Each call returns an afc_error_t code instead of throwing, so callers must
 * check it against AFC_E_SUCCESS.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace iOSDeviceManager.Helper
{
    internal static class AFCService
    {
        /// <summary>
        /// Native library name; with ExactSpelling set and no EntryPoint, each binding is looked up
        /// by its exact C# method name, so renaming a method breaks the lookup.
        /// </summary>
        private const string MobileDeviceName = "iOSDevice.dll";

        /// <summary>
        /// On AFC_E_SUCCESS, afcClient holds the client pointer that all later calls need; release
        /// it with AFCFreeService.
        /// </summary>
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern afc_error_t AFCStartService(
            idevice_t device,
            out IntPtr afcClient);

        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern afc_error_t AFCFreeService(IntPtr afcClient); //释放客户端

        /// <summary>
        /// Path strings go through the WSTRMarshaler custom marshaler from the ComHelper assembly,
        /// as on every path parameter here, so that assembly must load or the call throws.
        /// </summary>
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern afc_error_t AFCCreateDirectory(
            IntPtr afcClient,
            [MarshalAs(UnmanagedType.CustomMarshaler,
                  MarshalType = "System.Runtime.InteropServices.WSTRMarshaler, ComHelper, Version=1.0.0.0, Culture=neutral, PublicKeyToken=0453c7db8d87d806")] string path);

        /// <summary>
        /// 获取目录
        /// </summary>
        /// <param name="afcClient"></param>
        /// <param name="path"></param>
        /// <param name="directory_information"></param>
        /// <returns></returns>
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern afc_error_t AFCGetDirectoryInfo(
            IntPtr afcClient,
            [MarshalAs(UnmanagedType.CustomMarshaler,
                  MarshalType = "System.Runtime.InteropServices.WSTRMarshaler, ComHelper, Version=1.0.0.0, Culture=neutral, PublicKeyToken=0453c7db8d87d806")] string path,
             out string[] directory_information);

        /// <summary>
        /// Returns information about path as a string array in file_information; check the error
        /// code before reading the array.
        /// </summary>
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern afc_error_t AFCGetFileInfo(IntPtr afcClient,
             [MarshalAs(UnmanagedType.CustomMarshaler,
                  MarshalType = "System.Runtime.InteropServices.WSTRMarshaler, ComHelper, Version=1.0.0.0, Culture=neutral, PublicKeyToken=0453c7db8d87d806")] string path,
            out string[] file_information);

        /// <summary>
        /// On success, handle names the open file for the read, write, tell, seek, lock and close
        /// calls on the same client.
        /// </summary>
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern afc_error_t AFCOpenFile(IntPtr afcClient,
            [MarshalAs(UnmanagedType.CustomMarshaler,
                  MarshalType = "System.Runtime.InteropServices.WSTRMarshaler, ComHelper, Version=1.0.0.0, Culture=neutral, PublicKeyToken=0453c7db8d87d806")] string filename,
            afc_file_mode_t file_mode,
            out UIntPtr handle);

        /// <summary>
        /// Reads at most length bytes into data, so length must not exceed data.Length; bytes_read
        /// says how many bytes are valid. The array is pinned for the call, so native writes land
        /// in it directly.
        /// </summary>
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern afc_error_t AFCReadFile(IntPtr afcClient,
            UIntPtr handle,
            byte[] data,
            uint length,
            out uint bytes_read);

        /// <summary>
        /// Writes the first length bytes of data; a bytes_written value below length means a short
        /// write.
        /// </summary>
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern afc_error_t AFCWriteFile(IntPtr afcClient,
            UIntPtr handle,
            byte[] data,
            uint length,
            out uint bytes_written);

        /// <summary>
        /// Closes a handle from AFCOpenFile; pass the client that opened it.
        /// </summary>
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern afc_error_t AFCCloseFile(IntPtr afcClient,
            UIntPtr handle);

        /// <summary>
        /// Reports the current offset of the open file in position.
        /// </summary>
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern afc_error_t AFCTellFile(IntPtr afcClient,
            UIntPtr handle,
            out ulong position);

        /// <summary>
        /// offset is signed so it can move backwards; whence is a raw int with no enum in this
        /// file.
        /// </summary>
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern afc_error_t AFCSeekFile(IntPtr afcClient,
            UIntPtr handle,
            long offset,
            int whence);

        /// <summary>
        /// Both names use the same custom marshaler as the other path calls.
        /// </summary>
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern afc_error_t AFCRename(IntPtr afcClient,
             [MarshalAs(UnmanagedType.CustomMarshaler,
                  MarshalType = "System.Runtime.InteropServices.WSTRMarshaler, ComHelper, Version=1.0.0.0, Culture=neutral, PublicKeyToken=0453c7db8d87d806")] string oldname,
            [MarshalAs(UnmanagedType.CustomMarshaler,
                  MarshalType = "System.Runtime.InteropServices.WSTRMarshaler, ComHelper, Version=1.0.0.0, Culture=neutral, PublicKeyToken=0453c7db8d87d806")] string newname);

        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern afc_error_t AFCRemove(IntPtr afcClient,
            [MarshalAs(UnmanagedType.CustomMarshaler,
                  MarshalType = "System.Runtime.InteropServices.WSTRMarshaler, ComHelper, Version=1.0.0.0, Culture=neutral, PublicKeyToken=0453c7db8d87d806")] string path);

        //文件夹
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern afc_error_t AFCRemoveContents(IntPtr afcClient,
            [MarshalAs(UnmanagedType.CustomMarshaler,
                  MarshalType = "System.Runtime.InteropServices.WSTRMarshaler, ComHelper, Version=1.0.0.0, Culture=neutral, PublicKeyToken=0453c7db8d87d806")] string path);

        /// <summary>
        /// mtime is an unsigned 64-bit value whose unit the native side sets.
        /// </summary>
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern afc_error_t AFCModifyFileTime(IntPtr afcClient,
            [MarshalAs(UnmanagedType.CustomMarshaler,
                  MarshalType = "System.Runtime.InteropServices.WSTRMarshaler, ComHelper, Version=1.0.0.0, Culture=neutral, PublicKeyToken=0453c7db8d87d806")] string path,
            ulong mtime);

        /// <summary>
        /// Applies a lock operation from the internal afc_lock_op_t enum to an open handle.
        /// </summary>
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern afc_error_t AFCLock(IntPtr afcClient,
            UIntPtr handle,
            afc_lock_op_t operation);
    }


    /// <summary>
    /// 错误
    /// </summary>
    public enum afc_error_t
    {
        /// <summary>
        /// Zero is the only success code; every other named value reports a failure.
        /// </summary>
        AFC_E_SUCCESS = 0,
        AFC_E_UNKNOWN_ERROR = 1,
        AFC_E_OP_HEADER_INVALID = 2,
        AFC_E_NO_RESOURCES = 3,
        AFC_E_READ_ERROR = 4,
        AFC_E_WRITE_ERROR = 5,
        AFC_E_UNKNOWN_PACKET_TYPE = 6,
        AFC_E_INVALID_ARG = 7,
        AFC_E_OBJECT_NOT_FOUND = 8,
        AFC_E_OBJECT_IS_DIR = 9,
        AFC_E_PERM_DENIED = 10,
        AFC_E_SERVICE_NOT_CONNECTED = 11,
        AFC_E_OP_TIMEOUT = 12,
        AFC_E_TOO_MUCH_DATA = 13,
        AFC_E_END_OF_DATA = 14,
        AFC_E_OP_NOT_SUPPORTED = 15,
        AFC_E_OBJECT_EXISTS = 16,
        AFC_E_OBJECT_BUSY = 17,
        AFC_E_NO_SPACE_LEFT = 18,
        AFC_E_OP_WOULD_BLOCK = 19,
        AFC_E_IO_ERROR = 20,
        AFC_E_OP_INTERRUPTED = 21,
        AFC_E_OP_IN_PROGRESS = 22,
        AFC_E_INTERNAL_ERROR = 23,
        /// <summary>
        /// Codes jump from 23 to 30, so 24 to 29 have no names and ToString shows them as bare
        /// numbers.
        /// </summary>
        AFC_E_MUX_ERROR = 30,
        AFC_E_NO_MEM = 31,
        AFC_E_NOT_ENOUGH_DATA = 32,
        AFC_E_DIR_NOT_EMPTY = 33,
        /// <summary>
        /// C# enums are int-based, so any code the native side returns casts in without error,
        /// whether it is named or not.
        /// </summary>
        AFC_E_FORCE_SIGNED_TYPE = -1
    }

    /// <summary>
    /// Each operation ORs 4 into its base value: shared is 1|4 = 5, exclusive is 2|4 = 6, and
    /// unlock is 8|4 = 12.
    /// </summary>
    internal enum afc_lock_op_t
    {
        AFC_LOCK_SH = 1 | 4,        /** shared lock */
        AFC_LOCK_EX = 2 | 4,        /** exclusive lock */
        AFC_LOCK_UN = 8 | 4         /** unlock */
    };

    /// <summary>
    /// The raw numbers 1 to 6 cross to AFCOpenFile unchanged, so renumbering members changes the
    /// mode the device receives.
    /// </summary>
    public enum afc_file_mode_t
    {
        AFC_FOPEN_RDONLY = 1,       // r   O_RDONLY
        AFC_FOPEN_RW = 2,           // r+  O_RDWR   | O_CREAT
        AFC_FOPEN_WRONLY = 3,       // w   O_WRONLY | O_CREAT  | O_TRUNC
        AFC_FOPEN_WR = 4,           // w+  O_RDWR   | O_CREAT  | O_TRUNC
        AFC_FOPEN_APPEND = 5,       // a   O_WRONLY | O_APPEND | O_CREAT
        AFC_FOPEN_RDAPPEND = 6,     // a+  O_RDWR   | O_APPEND | O_CREAT
    }

    internal enum afc_link_type_t
    {
        AFC_HARDLINK = 1,
        AFC_SYMLINK = 2
    }
}
