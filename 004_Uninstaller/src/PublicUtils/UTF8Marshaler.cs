using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace PublicUtils
{
    /// <summary>
    /// Passes strings to native code as NUL-terminated UTF-8, and reads them back the same way.
    /// </summary>
    public class UTF8Marshaler : ICustomMarshaler
    {
        private static readonly UTF8Marshaler instance = new UTF8Marshaler();

        /// <summary>
        /// The runtime looks this method up by name to get the marshaler and passes a cookie, which
        /// is ignored here. One shared instance serves every call because the class keeps no
        /// per-call state.
        /// </summary>
        public static ICustomMarshaler GetInstance(string cookie)
        {
            return instance;
        }

        public static string StringFromUTF8(IntPtr native)
        {
            if (native == IntPtr.Zero)
                return null;
            var bytes = new List<byte>();
            // Reads until the first zero byte, so the native string must be NUL-terminated.
            for (int i = 0; ; i++)
            {
                byte b = Marshal.ReadByte(native, i);
                if (b == 0)
                    break;
                bytes.Add(b);
            }
            return Encoding.UTF8.GetString(bytes.ToArray());
        }

        public IntPtr MarshalManagedToNative(object managed)
        {
            if (managed == null)
                return IntPtr.Zero;
            byte[] bytes = Encoding.UTF8.GetBytes((string)managed);
            // Allocates one byte beyond the UTF-8 bytes for the terminator. For example, "é"
            // encodes to 2 bytes, so 3 are allocated.
            IntPtr native = Marshal.AllocHGlobal(bytes.Length + 1);
            Marshal.Copy(bytes, 0, native, bytes.Length);
            Marshal.WriteByte(native, bytes.Length, 0);
            return native;
        }

        public object MarshalNativeToManaged(IntPtr native)
        {
            return StringFromUTF8(native);
        }

        public void CleanUpNativeData(IntPtr native)
        {
            Marshal.FreeHGlobal(native);
        }

        public void CleanUpManagedData(object managed)
        {
        }

        public int GetNativeDataSize()
        {
            // Returns -1 because the native size is not fixed and depends on each string's length.
            return -1;
        }
    }
}
