/*
 * Binds native dictionary operations on opaque IntPtr nodes keyed by strings. To walk the entries,
 * call NewIter once to get an iterator, then call NextItem with the same node and iterator for
 * each key and value; GetSize gives the entry count that bounds that loop. GetItem, SetItem,
 * InsertItem and RemoveItem address single entries by key, and Merge combines two dictionaries.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace iOSDeviceManager.Helper
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", Justification = "Reviewed.")]
    public static class NSDictionaryHelper
    {
        private const string MobileDeviceName = "iOSDevice.dll";

        [DllImport(MobileDeviceName, EntryPoint = "NewDictionary", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern IntPtr NewDictionary();

        [DllImport(MobileDeviceName, EntryPoint = "NewNSDictionaryIter", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern void NewIter(IntPtr node, out IntPtr iter);

        [DllImport(MobileDeviceName, EntryPoint = "NSDictionaryGetSize", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern uint GetSize(IntPtr node);

        /// <summary>
        /// key comes back as an out string, so the runtime copies the native text and frees its
        /// buffer with CoTaskMemFree; the native side must allocate it that way.
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "NSDictionaryNextItem", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern void NextItem(IntPtr node, IntPtr iter, out string key, out IntPtr val);

        [DllImport(MobileDeviceName, EntryPoint = "NSDictionaryGetItemKey", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern void GetItemKey(IntPtr node, out string key);

        /// <summary>
        /// With no CharSet on DllImport, key is marshalled as ANSI text, so characters outside the
        /// system code page may not survive the call.
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "NSDictionaryGetItem", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern IntPtr GetItem(IntPtr node, string key);

        [DllImport(MobileDeviceName, EntryPoint = "NSDictionarySetItem", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern void SetItem(IntPtr node, string key, IntPtr item);

        [DllImport(MobileDeviceName, EntryPoint = "NSDictionaryInsertItem", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern void InsertItem(IntPtr node, string key, IntPtr item);

        [DllImport(MobileDeviceName, EntryPoint = "NSDictionaryRemoveItem", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern void RemoveItem(IntPtr node, string key);

        /// <summary>
        /// target is passed by ref, so the native side may replace the handle; use the updated
        /// variable afterwards.
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "NSDictionaryMerge", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern void Merge(ref IntPtr target, IntPtr source);
    }
}
