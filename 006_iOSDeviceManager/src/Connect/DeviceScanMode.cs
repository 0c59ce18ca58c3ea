/*
 * Flags for which links to scan: USB is 1, WiFi is 2, and All is their OR, 3.
 */
using System;
using System.Reflection;

namespace iOSDeviceManager.Connect
{
    [Obfuscation(Exclude = false)]
    [Flags]
    public enum DeviceScanMode
    {
        [Obfuscation]
        USB = 0x1,

        [Obfuscation]
        WiFi = 0x1 << 1,

        All = USB | WiFi

    }
}
