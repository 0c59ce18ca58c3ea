/*
 * Defines the delegates for connection requests and trust results, and the event-argument class
 * that pairs an AMDevice with the requested DeviceConnectionAction.
 */
namespace iOSDeviceManager.Connect
{
    /// <summary>
    /// 设备连接请求事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void DeviceConnectionEventHandler(object sender, DeviceConnectionEventArgs e);

    /// <summary>
    /// 设备连接校验事件
    /// </summary>
    /// <param name="device"></param>
    /// <param name="trusted"></param>
    public delegate void DeviceTrustConnectEventHandler(AMDevice device, bool trusted);

    /// <summary>
    /// Both values are set once in the constructor and exposed only through getters, so a raised
    /// event's arguments cannot change; a null device is stored as given.
    /// </summary>
    public class DeviceConnectionEventArgs : System.EventArgs
    {
        public DeviceConnectionEventArgs(AMDevice device, DeviceConnectionAction action)
        {
            this.device = device;
            this.connectionAction = action;
        }
        AMDevice device;
        public AMDevice Device
        {
            get { return device; }
        }
        DeviceConnectionAction connectionAction;
        public DeviceConnectionAction ConnectionAction
        {
            get { return connectionAction; }
        }
    }
}
