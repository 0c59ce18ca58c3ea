/*
 * Binds native array operations on opaque IntPtr nodes. Each EntryPoint maps a short C# name to
 * its native export, for example Copy to ArrayCopy. NewArray and Copy produce array handles,
 * GetSize gives the item count, and GetItem, SetItem, InsertItem and AppendItem read or place item
 * handles by uint position.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace iOSDeviceManager.Helper
{
    /// <summary>
    /// Affects only code analysis warnings, not runtime behavior.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", Justification = "Reviewed.")]
    public static class NSArrayHelper
    {
        private const string MobileDeviceName = "iOSDevice.dll";

        [DllImport(MobileDeviceName, EntryPoint = "NewArray", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern IntPtr NewArray();

        [DllImport(MobileDeviceName, EntryPoint = "ArrayCopy", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern IntPtr Copy(IntPtr node);

        /// <summary>
        /// Takes one handle only, with no array or index, unlike the other item calls.
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "ArrayRemoveItem", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern void RemoveItem(IntPtr node);

        /// <summary>
        /// n is uint, so an int index of -1 cast to it becomes 4294967295 rather than raising an
        /// error.
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "ArrayInsertItem", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern void InsertItem(IntPtr node, IntPtr item, uint n);

        [DllImport(MobileDeviceName, EntryPoint = "ArrayAppendItem", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern void AppendItem(IntPtr node, IntPtr item);

        [DllImport(MobileDeviceName, EntryPoint = "ArraySetItem", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern void SetItem(IntPtr node, IntPtr item, uint n);

        [DllImport(MobileDeviceName, EntryPoint = "ArrayGetSize", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern uint GetSize(IntPtr node);

        /// <summary>
        /// Also takes a single handle, and returns a uint position.
        /// </summary>
        [DllImport(MobileDeviceName, EntryPoint = "ArrayGetItemIndex", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern uint GetItemIndex(IntPtr node);

        [DllImport(MobileDeviceName, EntryPoint = "ArrayGetItem", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern IntPtr GetItem(IntPtr node, uint n);
    }
}
