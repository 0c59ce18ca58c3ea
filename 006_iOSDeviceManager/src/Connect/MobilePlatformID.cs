/*
 * Bit flags for device platforms, with one bit per member from Android = 1 to PortableDisk =
 * 0x200, so values can be combined and tested with masks.
 */
using System;
using System.Reflection;

namespace iOSDeviceManager.Connect
{
    [Obfuscation(Exclude = false)]
    [Flags]
    public enum MobilePlatformID
    {
        [Obfuscation]
        Unknown = 0x00000000,

        [Obfuscation]
        Android = 0x00000001,

        [Obfuscation]
        iOS = 0x00000002,

        [Obfuscation]
        Symbian = 0x00000004,

        [Obfuscation]
        Windows = 0x00000008,

        [Obfuscation]
        BlackBerry = 0x00000010,

        [Obfuscation]
        MTK = 0x00000020,

        [Obfuscation]
        Backup = 0x00000040,

        [Obfuscation]
        iPod = 0x00000080,

        [Obfuscation]
        MTP = 0x00000100,

        [Obfuscation]
        PortableDisk = 0x00000200,

        /// <summary>
        /// AllSupported is 1|2|4|8|0x80|0x100 = 0x18F, which leaves out BlackBerry, MTK, Backup and
        /// PortableDisk.
        /// </summary>
        AllSupported = Android | iOS | Symbian | Windows | iPod | MTP,

        /// <summary>
        /// All is 0x3F, bits 1 through 0x20, so it leaves out iPod, Backup, MTP and PortableDisk
        /// and is a different set from AllSupported.
        /// </summary>
        All = Android | iOS | Symbian | Windows | BlackBerry | MTK
    }
}
