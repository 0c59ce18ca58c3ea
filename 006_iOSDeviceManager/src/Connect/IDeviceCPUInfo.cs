/*
 * Read-only processor details; only the core count is numeric, and the speed is kept as text.
 */
namespace iOSDeviceManager.Connect
{
    public interface IDeviceCPUInfo
    {
        //芯片型号
        string CPUType { get; }

        //芯片内核
        int CPUCores { get; }

        //芯片架构
        string CPUArchitecture { get; }

        //协处理器
        string CPUCoprocessor { get; }

        //CPU主频
        string CPUSpeed { get; }
    }
}
