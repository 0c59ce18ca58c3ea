using System.Reflection;

namespace iOSDeviceManager.Helper
{
    /// <summary>
    /// 应用程序类型
    /// </summary>
    [Obfuscation]
    public enum AppType
    {
        /// <summary>
        /// 任何
        /// </summary>
        Any = 0,

        /// <summary>
        /// 用户应用程序
        /// </summary>
        User = 1,

        /// <summary>
        /// 系统应用程序
        /// </summary>
        System = 2
    }
}
