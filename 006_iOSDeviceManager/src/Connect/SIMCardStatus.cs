using System.Reflection;

namespace iOSDeviceManager.Connect
{
    /// <summary>
    /// None is zero, the default for an uninitialised value.
    /// </summary>
    [Obfuscation]
    public enum SIMCardStatus
    {
        None,
        /// <summary>
        /// eSIM卡
        /// </summary>
        ESIMCARD,
        /// <summary>
        /// SIM卡
        /// </summary>
        SIMCARD,
        /// <summary>
        /// eSIM卡和SIM卡都有
        /// </summary>
        ESIMANDSIMCARD
    }
}
