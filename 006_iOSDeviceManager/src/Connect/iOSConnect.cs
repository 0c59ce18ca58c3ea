/*
 * Tracks iOS devices as they connect and disconnect. StartListen hands DeviceNotificationCallback
 * to the native listener. Each event is decoded into a udid and an action and passed to
 * RecoveryActionNotice, which finds or creates that udid's DeviceEvent in psn2DeviceEvent, creates
 * its AMDevice on first connection, signals or resets its arrival event, and then raises Connect.
 * Dictionary keys are lower-cased udids, and entries are only ever added: disconnection and
 * RemoveDevice just mark an entry as not arrived, so a reconnecting device reuses its object.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.InteropServices;
using iOSDeviceManager.Helper;
using ComHelper;
using ComHelper.DataType;

namespace iOSDeviceManager.Connect
{
    /// <summary>
    /// 连接管理器。负责处理设备和PC连接相关信息
    /// </summary>
    public class iOSConnect
    {
        #region fields and properties

        /// <summary>
        /// Guards StartListen so a second call does not register again; it is set only when the
        /// native start succeeds.
        /// </summary>
        private bool isListen; //是否启动监听

        /// <summary>
        /// The callback handed to native code, kept here from StartListen until StopListen so the
        /// garbage collector cannot reclaim it while native code may still call it.
        /// </summary>
        private DeviceNotificationCallback notificationCallback;

        /// <summary>
        /// Accessed only under a lock on this dictionary; keys are lower-cased so lookups ignore
        /// the udid's case.
        /// </summary>
        private Dictionary<string, DeviceEvent> psn2DeviceEvent =  //key:udid/psn; value:通知事件对象
            new Dictionary<string, DeviceEvent>();

        #endregion

        #region 监控数据结构
        /// <summary>
        /// 设备监听结构体
        /// </summary>
        private class DeviceEvent
        {
            /// <summary>
            /// Manual-reset, so once set it stays signalled for every waiter until SetUnArrive
            /// resets it.
            /// </summary>
            private ManualResetEvent arriveEvent;
            private bool hasArrived;
            private AMDevice device;

            private string uniqueDeviceId;

            public DeviceEvent(AMDevice device, string uniqueDevId)
            {
                this.device = device;
                this.uniqueDeviceId = uniqueDevId;
                arriveEvent = new ManualResetEvent(false);
                hasArrived = false;
            }
            /// <summary>
            /// Used for the first sight of a udid; Device stays null until a Connection notice
            /// creates the AMDevice.
            /// </summary>
            public DeviceEvent(string uniqueDevId)
            {
                this.device = null;
                this.uniqueDeviceId = uniqueDevId;
                arriveEvent = new ManualResetEvent(false);
                hasArrived = false;
            }

            /// <summary>
            /// hasArrived is set before the event so a thread woken by it reads true. The handle
            /// reloads Device only when non-zero, and Device must then be non-null; the outer
            /// SetArrive always passes IntPtr.Zero.
            /// </summary>
            public void SetArrive(IntPtr deviceHandle)
            {
                hasArrived = true;
                
                if (deviceHandle != IntPtr.Zero)
                    this.device.Reload(deviceHandle);

                arriveEvent.Set();
            }

            /// <summary>
            /// Resetting makes later waits on Event block until the next arrival.
            /// </summary>
            public void SetUnArrive()
            {
                hasArrived = false;
                arriveEvent.Reset();
            }

            #region 属性

            public ManualResetEvent Event
            {
                get
                {
                    return this.arriveEvent;
                }
            }

            public bool HasArrived
            {
                get
                {
                    return this.hasArrived;
                }
            }

            /// <summary>
            /// Set by RecoveryActionNotice on first connection, and replaced by
            /// GetDeviceEvent(AMDevice, string) for a udid already known.
            /// </summary>
            public AMDevice Device
            {
                get
                {
                    return this.device;
                }
                set
                {
                    this.device = value;
                }
            }

            /// <summary>
            /// Holds the lower-cased key from GetDeviceEvent; RemoveCacheDevice compares it
            /// ignoring case.
            /// </summary>
            public string UniqueDeviceId
            {
                get
                {
                    return this.uniqueDeviceId;
                }
            }
            
            #endregion
        }

        #endregion

        #region Constructors

        /// <summary>
        /// iOS连接类实例化
        /// </summary>
        public iOSConnect()
        {
            // 确保启动
            BaseConfig.StartAppleMobileService();
        }

        #endregion

        #region Start/stop

        /// <summary>
        /// 启动监测，同一时刻只允许启动一个监听
        /// </summary>
        /// <returns></returns>
        public bool StartListen()
        {
            // Repeated calls while listening just return true.
            if (!isListen)
            {
                LibMobileAPI.GetDevicesList();
                // The callback delegate is passed to native code and kept in a field until
                // StopListen.
                notificationCallback = DeviceNotificationCallback;
                // Only a success code marks listening; on failure isListen stays false, so a later
                // call tries again.
                isListen = LibMobileAPI.AMDStartListen(notificationCallback, IntPtr.Zero) == idevice_error_t.IDEVICE_E_SUCCESS;
            }
            return isListen;
        }
        /// <summary>
        /// 停止监听
        /// </summary>
        public bool StopListen()
        {
            lock (this)
            {
                // Cleared before the native stop, so the object counts as stopped even if the stop
                // call fails and false is returned.
                isListen = false;
                bool isSuccess = LibMobileAPI.AMDStopListen() == idevice_error_t.IDEVICE_E_SUCCESS;
                // Released only after the native stop has returned, since native code could call
                // it until then.
                notificationCallback = null;
                return isSuccess;
            }
        }
        #endregion

        #region 设备事件监听
        /// <summary>
        /// Called from native code. All exceptions are caught and logged, so none propagates back
        /// into the native caller.
        /// </summary>
        private void DeviceNotificationCallback(IntPtr dev, IntPtr user_data)
        {
            try
            {
                
                DeviceConnectionAction daction = DeviceConnectionAction.Connection;

                // A null event pointer is ignored and no notice is raised.
                if (dev != IntPtr.Zero)
                {
                    idevice_event_t devEvent = (idevice_event_t)Marshal.PtrToStructure(dev, typeof(idevice_event_t));
                    string uuid = devEvent.udid;

                    ulong ecid = LibMobileAPI.AMDeviceGetECID(uuid);
                    int enumDevMode = LibMobileAPI.AMDeviceGetDeviceMode(uuid);
                    // Pairing maps to Trust, removal to Disconnect, and addition or any other type
                    // to Connection.
                    switch (devEvent.type)
                    {
                        case idevice_event_type.IDEVICE_DEVICE_ADD: daction = DeviceConnectionAction.Connection;
                            break;
                        case idevice_event_type.IDEVICE_DEVICE_PAIRED: daction = DeviceConnectionAction.Trust;
                            break;
                        case idevice_event_type.IDEVICE_DEVICE_REMOVE: daction = DeviceConnectionAction.Disconnect;
                            break;
                        default: daction = DeviceConnectionAction.Connection;
                            break;
                    }
                    // Always reported as Normal mode with zero identifiers, so the recovery lookup
                    // in RecoveryActionNotice is skipped for these events.
                    RecoveryActionNotice(uuid, 0, 0, 0, 0, daction,  iOSDeviceMode.Normal);
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DeviceNotificationCallback failed: " + ex, LogerLevel.Critical);
            }
        }
        
        #endregion

        #region Recovery设备通知
        /// <summary>
        /// 设备Recovery模式连接或recovery模式断开连接
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="action"></param>
        private void RecoveryActionNotice(string uuid, ulong ecid, ulong recoverytype, int chipid, int boardid, DeviceConnectionAction action, iOSDeviceMode mode)
        {
            DeviceEvent de;
            // Non-normal modes need a matching RecoveryInfo; without one the notice is dropped and
            // no event is raised.
            if (mode != iOSDeviceMode.Normal)
            {
                RecoveryInfo ri = RecoverySearch.FindRecoveryInfo(recoverytype, boardid, chipid);
                if (ri == null)
                    //我们之前可能收到的是非法的模式，因为模式可能有多个，但是我们只能使用特定的模式
                    return;
            }
            //得到事件对象
            de = GetDeviceEvent(uuid);
            // Only Connection and Disconnect change state; Trust skips both branches but still
            // raises the event.
            if (de != null)
            {
                if (action == DeviceConnectionAction.Connection)
                {//设备连接
                    // The AMDevice is created only the first time. A reconnect after a disconnect
                    // keeps the old object and marks it as arrived again.
                    if (de.Device == null)
                    {
                        if (de.Device == null) //双判空，确保线程安全
                        {
                            //创建设备
                            AMDevice device = new AMDevice(uuid);
                            de.Device = device;
                            // SetArrive then takes the dictionary lock while this DeviceEvent is
                            // locked.
                            lock (de)
                            {
                                //释放设备事件通知
                                SetArrive(uuid, true);
                            } 
                        }
                    }
                    else
                    {
                        // Reconnection after a disconnect: the existing AMDevice is kept and only
                        // the arrival event is set again.
                        SetArrive(uuid, true);
                    }
                }
                else if (action == DeviceConnectionAction.Disconnect)
                {
                    // Device is kept so a later Connection can reuse it.
                    de.SetUnArrive();
                }
            }
            //事件通知
            OnDeviceConnectEventHandler(new DeviceConnectionEventArgs(de.Device, action));
        }
        #endregion

        #region 事件连接
        //事件 设备连接
        public event DeviceConnectionEventHandler Connect;
        /// <summary>
        /// 触发连接事件
        /// </summary>
        /// <param name="args"></param>
        protected virtual void OnDeviceConnectEventHandler(DeviceConnectionEventArgs args)
        {
            // With no subscribers the notice is dropped.
            if (this.Connect != null) this.Connect(this, args);
        }
        
        #endregion

        #region event 通知相关
        #region 设备通知处理
        /// <summary>
        /// 设置事件通知，触发相关参数变化，
        /// </summary>
        /// <param name="udid">设备udid</param>
        /// <param name="arrive">能否获取设备的参数</param>
        internal void SetArrive(string udid, bool arrive)
        {
            // A udid with no entry is ignored. IntPtr.Zero means the device object is not
            // reloaded.
            lock (this.psn2DeviceEvent)
            {
                string key = udid.ToLower();
                if (psn2DeviceEvent.ContainsKey(key))
                {
                    DeviceEvent de = psn2DeviceEvent[key];
                    if (arrive)
                        de.SetArrive(IntPtr.Zero);
                    else
                        de.SetUnArrive();
                }
            }
        }
        /// <summary>
        /// The entry stays in the dictionary; only its arrival state is cleared.
        /// </summary>
        internal void RemoveDevice(string udid)
        {
            RemoveCacheDevice(udid);
        }
        /// <summary>
        /// 从字典中查找设备并设为未到达。
        /// </summary>
        /// <param name="udid">设备udid</param>
        /// <returns></returns>
        private DeviceEvent RemoveCacheDevice(string udid)
        {
            // Searches values by UniqueDeviceId ignoring case and takes the first match; returns
            // null when none matches.
            lock (psn2DeviceEvent)
            {
                DeviceEvent de = null;
                string key = string.Empty;
                foreach (KeyValuePair<string, DeviceEvent> item in psn2DeviceEvent)
                {
                    if (string.Equals(item.Value.UniqueDeviceId, udid, StringComparison.CurrentCultureIgnoreCase))
                    {
                        key = item.Key;
                        de = item.Value;
                        break;
                    }
                }
                if (de != null)
                    de.SetUnArrive();
                return de;
            }
        }
        /// <summary>
        /// 得到设备通知事件对象
        /// </summary>
        /// <param name="uniqueDeviceID">设备udid</param>
        /// <returns></returns>
        private DeviceEvent GetDeviceEvent(string uniqueDeviceID)
        {
            // Get-or-create under the lock, so concurrent notices for one udid share a single
            // DeviceEvent; never returns null.
            lock (this.psn2DeviceEvent)
            {
                string key = uniqueDeviceID.ToLower();

                if (psn2DeviceEvent.ContainsKey(key))
                    return this.psn2DeviceEvent[key];

                DeviceEvent de = new DeviceEvent(key);
                //记录事件
                this.psn2DeviceEvent[key] = de;
                return de;
            }
        }

        /// <summary>
        /// 根据普通模式下连接创建的设备，得到相关数据
        /// </summary>
        /// <param name="device"></param>
        /// <param name="uniqueDeviceId"></param>
        /// <returns></returns>
        private DeviceEvent GetDeviceEvent(AMDevice device, string uniqueDeviceId)
        {
            // Like the other overload, but it also attaches the given device, replacing any
            // existing one when the udid is already known.
            lock (this.psn2DeviceEvent)
            {
                string key = uniqueDeviceId.ToLower();

                if (psn2DeviceEvent.ContainsKey(key))
                {
                    //设备断开又重连接的情况，设置device
                    DeviceEvent de = psn2DeviceEvent[key];
                    de.Device = device;
                    return de;
                }

                DeviceEvent recoveryEvent = new DeviceEvent(device, key);
                //记录事件
                this.psn2DeviceEvent[key] = recoveryEvent;

                return recoveryEvent;
            }
        }

        #endregion    

        #endregion
    }
}
