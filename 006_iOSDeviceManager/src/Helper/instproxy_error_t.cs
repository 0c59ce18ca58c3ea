using System.Reflection;

namespace iOSDeviceManager.Helper;

/// <summary>
/// Mirror of the native installation proxy error codes: zero succeeds, every failure is negative and
/// -256 is the catch-all.
/// </summary>
public enum instproxy_error_t : int
{
    [Obfuscation]
    INSTPROXY_E_SUCCESS = 0,
    [Obfuscation]
    INSTPROXY_E_INVALID_ARG = -1,
    [Obfuscation]
    INSTPROXY_E_PLIST_ERROR = -2,
    [Obfuscation]
    INSTPROXY_E_CONN_FAILED = -3,
    [Obfuscation]
    INSTPROXY_E_OP_IN_PROGRESS = -4,
    [Obfuscation]
    INSTPROXY_E_OP_FAILED = -5,
    [Obfuscation]
    INSTPROXY_E_RECEIVE_TIMEOUT = -6,
    [Obfuscation]
    INSTPROXY_E_UNKNOWN_ERROR = -256
}
