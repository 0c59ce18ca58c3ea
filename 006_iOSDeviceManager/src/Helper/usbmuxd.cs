/*
 * Interop types for usbmuxd: connection kinds, a byte-packed device record, and an event that
 * wraps the record.
 */
using System;
using System.Runtime.InteropServices;

namespace iOSDeviceManager.Helper;

public enum usbmux_connection_type
{
    CONNECTION_TYPE_USB = 1,
    CONNECTION_TYPE_NETWORK = 2
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct usbmuxd_device_record
{
    public int deviceId;

    public ushort productId;

    /// <summary>
    /// The serial number is stored inline as a fixed 256-character buffer.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string serialNumber;

    public ushort padding;

    public int locationId;

    public usbmux_connection_type connType;

    public string ipAddress;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct usbmuxd_event_t
{
    public int events;

    public usbmuxd_device_record device;
}

/// <summary>
/// Native code calls this with cdecl, passing raw pointers to the event record and to user data.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void usbmuxd_event_cb_t(nint event_record, nint user_data);
