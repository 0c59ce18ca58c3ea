/*
 * Managed mirrors of native device-library types for interop: a device record with its UDID and
 * connection data, the library's error codes, and an add, remove or paired event record.
 */
using System.Reflection;
using System.Runtime.InteropServices;

namespace iOSDeviceManager.Helper;

public struct idevice_t
{
    [MarshalAs(UnmanagedType.LPStr)]
    public string udid;

    public connection_type conn_type;

    public nint conn_data;

    public int version;
}
[Obfuscation]
public enum idevice_error_t
{
    [Obfuscation]
    IDEVICE_E_SUCCESS   =  0,
    [Obfuscation]
    IDEVICE_E_INVALID_ARG = -1,
    [Obfuscation]
    IDEVICE_E_UNKNOWN_ERROR = -2,
    [Obfuscation]
    IDEVICE_E_NO_DEVICE = -3,
    [Obfuscation]
    IDEVICE_E_NOT_ENOUGH_DATA = -4,
    [Obfuscation]
    IDEVICE_E_BAD_HEADER = -5,
    [Obfuscation]
    IDEVICE_E_SSL_ERROR = -6
}
[Obfuscation]
public enum idevice_event_type
{
    [Obfuscation]
    IDEVICE_DEVICE_ADD = 1,
    [Obfuscation]
    IDEVICE_DEVICE_REMOVE,
    [Obfuscation]
    IDEVICE_DEVICE_PAIRED
}

public struct idevice_event_t
{
    public idevice_event_type type;
    [MarshalAs(UnmanagedType.LPStr)]
    public string udid;

    public int conn_type;
}
