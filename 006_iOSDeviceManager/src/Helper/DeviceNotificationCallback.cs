/*
 * Native code calls this cdecl delegate with two raw pointers; keep the delegate referenced while
 * it is registered so the garbage collector does not reclaim it.
 */
using System;
using System.Runtime.InteropServices;

namespace iOSDeviceManager.Helper
{
    [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    public delegate void DeviceNotificationCallback(IntPtr devmsg, IntPtr user_data);
}
