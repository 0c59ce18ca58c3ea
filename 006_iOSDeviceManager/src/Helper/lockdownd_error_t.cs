using System.Reflection;

namespace iOSDeviceManager.Helper;

/// <summary>
/// Mirror of the native lockdown error codes: zero succeeds, every failure is negative and -256 is the
/// catch-all.
/// </summary>
public enum lockdownd_error_t : int
{
    [Obfuscation]
    LOCKDOWN_E_SUCCESS = 0,
    [Obfuscation]
    LOCKDOWN_E_INVALID_ARG = -1,
    [Obfuscation]
    LOCKDOWN_E_INVALID_CONF = -2,
    [Obfuscation]
    LOCKDOWN_E_PLIST_ERROR = -3,
    [Obfuscation]
    LOCKDOWN_E_PAIRING_FAILED = -4,
    [Obfuscation]
    LOCKDOWN_E_SSL_ERROR = -5,
    [Obfuscation]
    LOCKDOWN_E_DICT_ERROR = -6,
    [Obfuscation]
    LOCKDOWN_E_RECEIVE_TIMEOUT = -7,
    [Obfuscation]
    LOCKDOWN_E_MUX_ERROR = -8,
    [Obfuscation]
    LOCKDOWN_E_NO_RUNNING_SESSION = -9,
    [Obfuscation]
    LOCKDOWN_E_INVALID_RESPONSE = -10,
    [Obfuscation]
    LOCKDOWN_E_MISSING_KEY = -11,
    [Obfuscation]
    LOCKDOWN_E_MISSING_VALUE = -12,
    [Obfuscation]
    LOCKDOWN_E_GET_PROHIBITED = -13,
    [Obfuscation]
    LOCKDOWN_E_SET_PROHIBITED = -14,
    [Obfuscation]
    LOCKDOWN_E_REMOVE_PROHIBITED = -15,
    [Obfuscation]
    LOCKDOWN_E_IMMUTABLE_VALUE = -16,
    [Obfuscation]
    LOCKDOWN_E_PASSWORD_PROTECTED = -17,
    [Obfuscation]
    LOCKDOWN_E_USER_DENIED_PAIRING = -18,
    [Obfuscation]
    LOCKDOWN_E_PAIRING_DIALOG_RESPONSE_PENDING = -19,
    [Obfuscation]
    LOCKDOWN_E_MISSING_HOST_ID = -20,
    [Obfuscation]
    LOCKDOWN_E_INVALID_HOST_ID = -21,
    [Obfuscation]
    LOCKDOWN_E_SESSION_ACTIVE = -22,
    [Obfuscation]
    LOCKDOWN_E_SESSION_INACTIVE = -23,
    [Obfuscation]
    LOCKDOWN_E_MISSING_SESSION_ID = -24,
    [Obfuscation]
    LOCKDOWN_E_INVALID_SESSION_ID = -25,
    [Obfuscation]
    LOCKDOWN_E_MISSING_SERVICE = -26,
    [Obfuscation]
    LOCKDOWN_E_INVALID_SERVICE = -27,
    [Obfuscation]
    LOCKDOWN_E_SERVICE_LIMIT = -28,
    [Obfuscation]
    LOCKDOWN_E_MISSING_PAIR_RECORD = -29,
    [Obfuscation]
    LOCKDOWN_E_SAVE_PAIR_RECORD_FAILED = -30,
    [Obfuscation]
    LOCKDOWN_E_INVALID_PAIR_RECORD = -31,
    [Obfuscation]
    LOCKDOWN_E_INVALID_ACTIVATION_RECORD = -32,
    [Obfuscation]
    LOCKDOWN_E_MISSING_ACTIVATION_RECORD = -33,
    [Obfuscation]
    LOCKDOWN_E_SERVICE_PROHIBITED = -34,
    [Obfuscation]
    LOCKDOWN_E_ESCROW_LOCKED = -35,
    /// <summary>
    /// No members exist between -36 and -255. A native code in that range still casts to this type,
    /// but ToString gives just the number; for example, -40 prints as "-40".
    /// </summary>
    [Obfuscation]
    LOCKDOWN_E_UNKNOWN_ERROR = -256
}
