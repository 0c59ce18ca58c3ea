/*
 * Bundles a device's verification result: factory and detail records, a numeric score and star
 * rating, two boolean checks, and a warranty URL.
 */
namespace iOSDeviceManager.Connect
{
    public interface IDeviceVerification
    {
        IDeviceFactoryInfo DeviceFactory { get; }

        IDeviceVerificationDetails DeviceDetails { get; }

        int TestingScore { get; }

        double TestingStar { get; }

        bool VerifyUUID { get; }

        bool VerifySerialNumber { get; }

        string WarrantyDateUrl { get; }
    }
}
