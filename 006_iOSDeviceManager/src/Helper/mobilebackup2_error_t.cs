/*
 * Result codes for mobile backup 2 operations, declared as int to match native return values; zero
 * means success and every failure is negative.
 */
using System.Reflection;
using static System.Runtime.CompilerServices.RuntimeHelpers;

namespace iOSDeviceManager.Helper;

public enum mobilebackup2_error_t : int
{
    [Obfuscation]
    MOBILEBACKUP2_E_SUCCESS = 0,
    [Obfuscation]
    MOBILEBACKUP2_E_INVALID_ARG = -1,
    [Obfuscation]
    MOBILEBACKUP2_E_PLIST_ERROR = -2,
    [Obfuscation]
    MOBILEBACKUP2_E_MUX_ERROR = -3,
    [Obfuscation]
    MOBILEBACKUP2_E_BAD_VERSION = -4,
    [Obfuscation]
    MOBILEBACKUP2_E_REPLY_NOT_OK = -5,
    [Obfuscation]
    MOBILEBACKUP2_E_NO_COMMON_VERSION = -6,
    /// <summary>
    /// Set well apart from the small codes above.
    /// </summary>
    [Obfuscation]
    MOBILEBACKUP2_E_UNKNOWN_ERROR = -256
}
