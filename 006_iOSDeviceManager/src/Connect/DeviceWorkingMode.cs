/*
 * Numbers device working modes from Unknown = -1 to Restore = 5; a default-initialized value is
 * Normal (0), not Unknown.
 */
using System.Reflection;

namespace iOSDeviceManager.Connect
{
    public enum DeviceWorkingMode
    {
        [Obfuscation]
        Unknown = -1,

        //正常工作模式
        [Obfuscation]
        Normal = 0,

        //恢复模式
        [Obfuscation]
        Recovery = 1,

        //下载模式
        [Obfuscation]
        Download = 2,

        [Obfuscation]
        DFU = 3,

        [Obfuscation]
        Bootloader = 4,

        [Obfuscation]
        Restore = 5
    }
}
