/*
 * Command modes numbered by declaration order from CMD_NONE = 0 to CMD_IOREGISTRY_ENTRY = 7, so
 * inserting a member shifts every later value.
 */
using System.Reflection;

namespace iOSDeviceManager.Helper
{
    /// <summary>
    /// 命令模式
    /// </summary>
    [Obfuscation]
    public enum cmd_mode
    {
        [Obfuscation]
        CMD_NONE,
        [Obfuscation]
        CMD_SLEEP,
        [Obfuscation]
        CMD_RESTART,
        [Obfuscation]
        CMD_SHUTDOWN,
        [Obfuscation]
        CMD_DIAGNOSTICS,
        [Obfuscation]
        CMD_MOBILEGESTALT,
        [Obfuscation]
        CMD_IOREGISTRY,
        [Obfuscation]
        CMD_IOREGISTRY_ENTRY
    }
}
