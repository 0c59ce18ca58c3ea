using static System.Runtime.CompilerServices.RuntimeHelpers;

namespace iOSDeviceManager.Helper;

/// <summary>
/// Field order follows the native struct; both fields are needed to open the service connection.
/// </summary>
public struct lockdownd_service_descriptor
{
    public ushort port;
    public bool ssl_enabled;
}
