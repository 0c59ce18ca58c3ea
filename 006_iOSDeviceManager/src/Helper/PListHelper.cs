/*
 * Bridges native plist routines in a native library and managed property-list objects. The extern
 * declarations expose native entry points: parsers that turn XML or raw bytes into a native
 * handle, constructors for single-value nodes, node readers, and a release call. The two managed
 * converters take a native handle, have the library serialize it to XML bytes, copy those bytes
 * into a managed array and parse them. A zero handle yields null instead of a call into native
 * code.
 */
using System;
using System.Runtime.InteropServices;
using DataType = ComHelper.DataType;

namespace iOSDeviceManager.Helper
{
    public static class PListHelper
    {
        /// <summary>
        /// Every import below binds to this library name, so changing it retargets all entry points
        /// at once.
        /// </summary>
        private const string MobileDeviceName = "iOSDevice.dll";
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void XMLToPList(byte[] plistxml, uint length, out IntPtr plist);
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ToLibPList(byte[] bydata, ulong length);
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void PListFromData(byte[] data, uint length, out IntPtr plist);
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PListToXML(IntPtr plist, out IntPtr xml, out uint length);
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 PListIsBinary(byte[] data, uint length);
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NewPlistString(string val);
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NewPlistBool(bool val);
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NewPlistUint64(ulong val);
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NewPlistReal(double val);
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NewPlistData(string val, ulong length);
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NewPlistDateTime(Int32 seconds, Int32 usec);
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void PlistRelease(IntPtr plist);
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetPlistParent(IntPtr plist);
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl)]
        public static extern plist_type GetPlistNodeType(IntPtr plist);
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetPlistNodeKey(IntPtr node, out String key);
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetPlistNodeBool(IntPtr node, out bool val);
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetPlistNodeString(IntPtr node, out String val);
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetPlistNodeUint64(IntPtr node, out ulong val);
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetPlistNodeReal(IntPtr node, out double val);
        [DllImport(MobileDeviceName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetPlistNodeData(IntPtr node, out String val, out ulong length);
        /// <summary>
        /// EntryPoint binds this managed name to the native export GetPlistNodeDate, so the two
        /// names can differ without breaking the lookup.
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "GetPlistNodeDate", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetPlistNodeDateTime(IntPtr node, out Int32 seconds, out Int32 usec);
        public static DataType.NSPropertyList PtrToXMLPlist(IntPtr plistptr)
        {
            // A zero handle returns null before any native call is made.
            if (plistptr != IntPtr.Zero)
            {
                uint length = 0;
                IntPtr plist = IntPtr.Zero;
                // The native side writes two outputs: a pointer to the serialized XML and its size
                // in bytes.
                PListHelper.PListToXML(plistptr, out plist, out length);
                byte[] data = new byte[length];
                // Exactly length bytes are copied, so the managed array holds no trailing data.
                // For example, a reported length of 512 produces a 512-byte array. Parsing then
                // works only on this managed buffer, not on native memory.
                Marshal.Copy(plist, data, 0, (int)length);
                // The format is fixed to Xml because PListToXML always produces XML text.
                return DataType.NSPropertyList.FromData(data, DataType.NSPropertyListFormat.Xml);
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Follows the same serialize, copy and parse steps as PtrToXMLPlist. The only difference
        /// is the managed type requested from the parser.
        /// </summary>
        public static DataType.NSDictionary PtrToNSDictionary(IntPtr plistptr)
        {
            if (plistptr != IntPtr.Zero)
            {
                uint length = 0;
                IntPtr plist = IntPtr.Zero;
                PListHelper.PListToXML(plistptr, out plist, out length);
                byte[] data = new byte[length];
                Marshal.Copy(plist, data, 0, (int)length);
                // The buffer is parsed as XML into a dictionary object rather than a general
                // property list.
                return DataType.NSDictionary.FromData(data, DataType.NSPropertyListFormat.Xml);
            }
            else
            {
                return null;
            }
        }
    }
}
