/*
 * Kinds of property-list node, numbered from zero to match the native values.
 */
using System.Reflection;

namespace iOSDeviceManager.Helper;

[Obfuscation]
public enum plist_type
{
    [Obfuscation]
    PLIST_BOOLEAN = 0,
    [Obfuscation]
    PLIST_UINT = 1,
    [Obfuscation]
    PLIST_REAL = 2,
    [Obfuscation]
    PLIST_STRING = 3,
    [Obfuscation]
    PLIST_ARRAY = 4,
    [Obfuscation]
    PLIST_DICT = 5,
    [Obfuscation]
    PLIST_DATE = 6,
    [Obfuscation]
    PLIST_DATA = 7,
    [Obfuscation]
    PLIST_KEY = 8,
    [Obfuscation]
    PLIST_UID = 9,
    /// <summary>
    /// Has no explicit value, so it follows PLIST_UID and equals 10.
    /// </summary>
    [Obfuscation]
    PLIST_NONE
}
