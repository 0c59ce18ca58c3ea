/*
 * Holds the native library file name as a public constant for import attributes.
 */
namespace iOSDeviceManager.Helper
{
    public static class ImportDll
    {
        public const string MobileDeviceName = "iOSDevice.dll";
    }
}
