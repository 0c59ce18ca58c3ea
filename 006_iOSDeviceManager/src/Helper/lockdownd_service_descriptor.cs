/*
 * Pairs a service port with a flag saying whether it uses SSL.
 */
using System.Runtime.InteropServices;

namespace iOSDeviceManager.Helper;

public struct lockdownd_service_descriptor
{
    public ushort port;
    [MarshalAs(UnmanagedType.U1)] // a one-byte native field
    public bool ssl_enabled;
}
