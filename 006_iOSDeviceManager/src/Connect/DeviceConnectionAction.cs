namespace iOSDeviceManager.Connect
{
    /// <summary>
    /// 设备连接请求种类
    /// </summary>
    public enum DeviceConnectionAction
    {
        /// <summary>
        /// 要求进行设备连接
        /// </summary>
        Connection,
        /// <summary>
        /// 要求进行设备断开
        /// </summary>
        Disconnect,
        /// <summary>
        /// 要求进行设备连接校验
        /// </summary>
        Trust
    }
}
