/*
 * Battery charge states; Unknown is 0, so a default-initialized value reads as Unknown, and the
 * rest follow declaration order.
 */
using System.Reflection;

namespace iOSDeviceManager.Helper
{
    //电池状态
    [Obfuscation(Exclude = false)]
    public enum BatteryStatus
    {
        [Obfuscation]
        //未知
        Unknown,

        [Obfuscation]
        //正在充电
        Charging,

        [Obfuscation]
        //正在放电(正在使用交流电)
        DisCharging,

        [Obfuscation]
        //未充电(插着交流电未充电)
        NotCharging,

        [Obfuscation]
        //已充满
        Full,
    }
}
