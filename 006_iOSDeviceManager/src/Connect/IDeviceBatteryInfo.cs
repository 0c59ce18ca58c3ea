/*
 * Read-only battery readings of a device: manufacture date, maker, voltages, current, temperature,
 * capacities, cycle count, serial number and charging state. Every member is a getter, and no
 * units are fixed here, so implementers and callers must agree on them.
 */
using iOSDeviceManager.Helper;
using System;

namespace iOSDeviceManager.Connect
{
    public interface IDeviceBatteryInfo
    {
        //生产日期
        DateTime BatteryProductDate { get; }

        //厂商
        string BatteryManufacturer { get; }

        double BootVoltage { get; } 

        //瞬时电流
        int InstantAmperage { get; }

        //温度
        double Temperature { get; }

        //电池总电压
        double InstantVoltage { get; }

        //理论容量
        int DesignCapacity { get; }

        //实际容量
        int ActualCapacity { get; }

        //充电循环次数
        int CyclCount { get; }
         
        //序列号
        string BatterySerialNumber { get; }

        //是否充电
        bool IsCharging { get; }

        /// <summary>
        /// 当前充电量
        /// </summary>
        int CurrentCharge { get; }

        /// <summary>
        /// 电池寿命
        /// </summary>
        double BatterLift { get; }
    }
}
