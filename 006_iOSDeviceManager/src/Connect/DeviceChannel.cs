/*
 * Lists device channel categories; Normal is 0 and the default, and later members count up by
 * declaration order.
 */
using System.Reflection;

namespace iOSDeviceManager.Connect
{
    [Obfuscation]
    public enum DeviceChannel
    {
        Normal,
        ExpansionDevice,
        OfficialSwitchDevice,
        OfficialRepairDevice,
        CodeModificationDevice,
        LockDevice,
        SpareDevice
    }
}
