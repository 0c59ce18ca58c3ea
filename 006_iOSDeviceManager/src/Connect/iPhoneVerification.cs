/*
 * Checks a device against its factory record and turns the agreement into a score and a star
 * rating. The constructor does all the loading: it reads factory data and live device details,
 * then fills any blank factory field with the device's own value. Scoring runs lazily on the first
 * read of TestingStar or TestingScore. It starts at 100 and subtracts points for the sales
 * channel, battery health, a hash of serial number and addresses, and each mismatched field. The
 * score is floored at 50 and mapped to stars in half steps.
 */
namespace iOSDeviceManager.Connect
{
    using iOSDeviceManager;
    using iOSDeviceManager.Connect;
    using System;


    /// <summary>
    /// devices info data
    /// </summary>
    public class iPhoneVerification : IDeviceVerification
    {
        private AMDevice device;
        private iPhoneFactoryData factoryData;
        private DeviceVerificationDetailsInfo detailsInfo;
        /// <summary>
        /// A value of 100 marks the score as not yet computed for the TestingScore getter. A real
        /// score can also be 100, in which case the star guard stops recalculation.
        /// </summary>
        private int testingScore;
        private bool verifyUUID;
        /// <summary>
        /// A value below 1.0 means no rating has been computed; every computed rating is 2.5 or
        /// higher.
        /// </summary>
        private double dstar;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="iOSDeviceManager.Connect.iPhoneVerification"/> class.
        /// </summary>
        public iPhoneVerification(AMDevice device)
        {
            this.device = device;
            Init();
        }

        private void Init()
        {
            testingScore = 100;
            dstar = 0.0;

            // Both sources must be loaded before InitFactoryData, which reads each of them.
            factoryData = new iPhoneFactoryData(device);
            detailsInfo = new DeviceVerificationDetailsInfo(device);
            factoryData.GetFactoryData();
            detailsInfo.LoadDeviceDetailsInfo();


            // Gaps in the factory record are filled from the device, so a missing factory value
            // counts as a match and costs no points in CalcTestingScore.
            InitFactoryData();
        }

        private void InitFactoryData()
        {
            // Each string field is replaced only when it is null or empty; for disk capacity the
            // test is zero or less.
            if (string.IsNullOrEmpty(factoryData.DeviceModel))
            {
                factoryData.DeviceModel = detailsInfo.DeviceModel;
            }

            if (string.IsNullOrEmpty(factoryData.DeviceColor))
            {
                factoryData.DeviceColor = detailsInfo.DeviceColor;
            }

            if (factoryData.DiskCapacity <= 0)
            {
                factoryData.DiskCapacity = detailsInfo.DiskCapacity;
            }

            if (string.IsNullOrEmpty(factoryData.SalesAreaCode))
            {
                factoryData.SalesAreaCode = detailsInfo.SalesAreaCode;
            }

            if (string.IsNullOrEmpty(factoryData.WiFiAddress))
            {
                factoryData.WiFiAddress = detailsInfo.WiFiAddress;
            }

            if (string.IsNullOrEmpty(factoryData.BluetoothAddress))
            {
                factoryData.BluetoothAddress = detailsInfo.BluetoothAddress;
            }

            if (string.IsNullOrEmpty(factoryData.CellularAddress))
            {
                factoryData.CellularAddress = detailsInfo.CellularAddress;
            }

            if (string.IsNullOrEmpty(factoryData.SerialNumber))
            {
                factoryData.SerialNumber = detailsInfo.SerialNumber;
            }

            if (string.IsNullOrEmpty(factoryData.MainboardSerialNumber))
            {
                factoryData.MainboardSerialNumber = detailsInfo.MainboardSerialNumber;
            }

            if (string.IsNullOrEmpty(factoryData.BatterySerialNumber))
            {
                factoryData.BatterySerialNumber = detailsInfo.BatterySerialNumber;
            }

            if (string.IsNullOrEmpty(factoryData.RearCamera))
            {
                factoryData.RearCamera = detailsInfo.RearCamera;
            }

            if (string.IsNullOrEmpty(factoryData.FrontCamera))
            {
                factoryData.FrontCamera = detailsInfo.FrontCamera;
            }

            if (string.IsNullOrEmpty(factoryData.ScreenSerialNumber))
            {
                factoryData.ScreenSerialNumber = detailsInfo.ScreenSerialNumber;
            }


            if (string.IsNullOrEmpty(factoryData.TouchIDSerialNumber))
            {
                factoryData.TouchIDSerialNumber = detailsInfo.TouchIDSerialNumber;
            }
        }

        #region Calc computer score

        private void DoCalcScore()
        {
            // Because CalcTestingScore never returns below 50, the first run sets dstar to at
            // least 2.5, so the calculation happens once per instance.
            if ((dstar - 1.0) < 0.0)
            {
                testingScore = CalcTestingScore();
                dstar = GetTestingStar(testingScore);
            }
        }

        private double GetTestingStar(int testingScore)
        {
            double star = 0.0;

            // The score is mapped in bands: 100 gives 5.0, 90 to 99 gives 4.5, 85 gives 4.0, and
            // 50 to 59 gives 2.5. Scores below 50 map to 0.0, which CalcTestingScore's floor keeps
            // out of reach.
            if (testingScore == 100)
            {
                star = 5.0;
            }
            else if ((testingScore - 90) >= 0)
            {
                star = 4.5;
            }
            else if ((testingScore - 80) >= 0)
            {
                star = 4.0;
            }
            else if ((testingScore - 70) >= 0)
            {
                star = 3.5;
            }
            else if ((testingScore - 60) >= 0)
            {
                star = 3.0;
            }
            else if ((testingScore - 50) >= 0)
            {
                star = 2.5;
            }

            return star;
        }

        private int CalcTestingScore()
        {
            // Worked example: a spare-channel device (−10) with battery health 0.85 (−2) whose
            // WiFi address differs fails the hash check (−15) and the WiFi check (−5). That gives
            // 100 − 10 − 2 − 15 − 5 = 68, which is 3.0 stars.
            int result = 100;

            result -= GetSaleChannelScore();

            result -= GetBatterLifeScore();

            // The result is stored in the field, so the VerifyUUID getter reuses it when it is
            // true.
            verifyUUID = CalcVerifyUUID();
            if (!verifyUUID)
            {
                result -= 15;

                ComHelper.Loger.WriteLine("verify UUIDe is failed, sore 15", ComHelper.LogerLevel.Error);
                ComHelper.Loger.WriteLine("Factory data is: serialnumber :" + factoryData.SerialNumber
                    + ", WiFiAddress is: " + factoryData.WiFiAddress
                    + ", BluetoothAddress is: " + factoryData.BluetoothAddress, ComHelper.LogerLevel.Error);

                ComHelper.Loger.WriteLine("Device data is: serialnumber :" + detailsInfo.SerialNumber
                    + ", WiFiAddress is: " + detailsInfo.WiFiAddress
                    + ", BluetoothAddress is: " + detailsInfo.BluetoothAddress, ComHelper.LogerLevel.Error);
            }

            #region
            // Every string comparison below ignores case, and two null values count as equal.
            if (!string.Equals(factoryData.DeviceModel, detailsInfo.DeviceModel, StringComparison.InvariantCultureIgnoreCase))
            {
                result -= 15;

                ComHelper.Loger.WriteLine("verify DeviceModel is failed, sore 15,  factoryData is: "
                    + factoryData.DeviceModel
                    + ", device data is: " + detailsInfo.DeviceModel
                    , ComHelper.LogerLevel.Error);
            }

            if (!string.Equals(factoryData.DeviceColor, detailsInfo.DeviceColor, StringComparison.InvariantCultureIgnoreCase))
            {
                result -= 10;

                ComHelper.Loger.WriteLine("verify DeviceModel is failed, sore 10,  factoryData is: " + factoryData.DeviceColor
                    + ", device data is: " + detailsInfo.DeviceColor
                    , ComHelper.LogerLevel.Error);
            }

            if (factoryData.DiskCapacity != detailsInfo.DiskCapacity)
            {
                result -= 5;

                ComHelper.Loger.WriteLine("verify DeviceModel is failed, sore 5,  factoryData is: " + factoryData.DiskCapacity
                    + ", device data is: " + detailsInfo.DiskCapacity
                    , ComHelper.LogerLevel.Error);
            }

            if (!string.Equals(factoryData.SalesAreaCode, detailsInfo.SalesAreaCode, StringComparison.InvariantCultureIgnoreCase))
            {
                result -= 10;

                ComHelper.Loger.WriteLine("verify SalesAreaCode is failed, sore 10,  factoryData is: " + factoryData.SalesAreaCode
                    + ", device data is: " + detailsInfo.SalesAreaCode, ComHelper.LogerLevel.Error);
            }

            if (!string.Equals(factoryData.WiFiAddress, detailsInfo.WiFiAddress, StringComparison.InvariantCultureIgnoreCase))
            {
                result -= 5;

                ComHelper.Loger.WriteLine("verify WiFiAddress is failed, sore 5,  factoryData is: " + factoryData.WiFiAddress
                    + ", device data is: " + detailsInfo.WiFiAddress, ComHelper.LogerLevel.Error);
            }

            if (!string.Equals(factoryData.BluetoothAddress, detailsInfo.BluetoothAddress, StringComparison.InvariantCultureIgnoreCase))
            {
                result -= 5;

                ComHelper.Loger.WriteLine("verify BluetoothAddress is failed, sore 5,  factoryData is: " + factoryData.BluetoothAddress
                   + ", device data is: " + detailsInfo.BluetoothAddress, ComHelper.LogerLevel.Error);
            }

            if (!string.Equals(factoryData.CellularAddress, detailsInfo.CellularAddress, StringComparison.InvariantCultureIgnoreCase))
            {
                result -= 5;

                ComHelper.Loger.WriteLine("verify CellularAddress is failed, sore 5,  factoryData is: " + factoryData.CellularAddress
                    + ", device data is: " + detailsInfo.CellularAddress, ComHelper.LogerLevel.Error);
            }

            if (!string.Equals(factoryData.SerialNumber, detailsInfo.SerialNumber, StringComparison.InvariantCultureIgnoreCase))
            {
                result -= 15;

                ComHelper.Loger.WriteLine("verify SerialNumber is failed, sore 15,  factoryData is: " + factoryData.SerialNumber
                    + ", device data is: " + detailsInfo.SerialNumber, ComHelper.LogerLevel.Error);
            }

            if (!string.Equals(factoryData.MainboardSerialNumber, detailsInfo.MainboardSerialNumber, StringComparison.InvariantCultureIgnoreCase))
            {
                result -= 15;

                ComHelper.Loger.WriteLine("verify MainboardSerialNumber is failed, sore 15,  factoryData is: "
                    + factoryData.MainboardSerialNumber
                    + ", device data is: " + detailsInfo.MainboardSerialNumber, ComHelper.LogerLevel.Error);
            }

            if (!string.Equals(factoryData.BatterySerialNumber, detailsInfo.BatterySerialNumber, StringComparison.InvariantCultureIgnoreCase))
            {
                result -= 5;

                ComHelper.Loger.WriteLine("verify BatterySerialNumber is failed, sore 5,  factoryData is: "
                    + factoryData.BatterySerialNumber
                    + ", device data is: " + detailsInfo.BatterySerialNumber, ComHelper.LogerLevel.Error);
            }

            if (!string.Equals(factoryData.RearCamera, detailsInfo.RearCamera, StringComparison.InvariantCultureIgnoreCase))
            {
                result -= 10;

                ComHelper.Loger.WriteLine("verify RearCamera is failed, sore 10,  factoryData is: " + factoryData.RearCamera
                    + ", device data is: " + detailsInfo.RearCamera, ComHelper.LogerLevel.Error);
            }

            if (!string.Equals(factoryData.FrontCamera, detailsInfo.FrontCamera, StringComparison.InvariantCultureIgnoreCase))
            {
                result -= 10;

                ComHelper.Loger.WriteLine("verify FrontCamera is failed, sore 10,  factoryData is: " + factoryData.FrontCamera
                + ", device data is: " + detailsInfo.FrontCamera
                , ComHelper.LogerLevel.Error);
            }

            // A device that reports no screen serial skips this check and loses no points for it.
            if (!string.IsNullOrEmpty(detailsInfo.ScreenSerialNumber)
                && !string.Equals(factoryData.ScreenSerialNumber, detailsInfo.ScreenSerialNumber, StringComparison.InvariantCultureIgnoreCase))
            {
                result -= 10;

                ComHelper.Loger.WriteLine("verify ScreenSerialNumber is failed, sore 10,  factoryData is: " + factoryData.ScreenSerialNumber
                    + ", device data is: " + detailsInfo.ScreenSerialNumber, ComHelper.LogerLevel.Error);
            }

            if (!string.Equals(factoryData.TouchIDSerialNumber, detailsInfo.TouchIDSerialNumber, StringComparison.InvariantCultureIgnoreCase))
            {
                result -= 10;

                ComHelper.Loger.WriteLine("verify TouchIDSerialNumber is failed, sore 10,  factoryData is: "
                    + factoryData.TouchIDSerialNumber
                    + ", device data is: " + detailsInfo.TouchIDSerialNumber
                    , ComHelper.LogerLevel.Error);
            }
            #endregion
            // The floor means heavy mismatches bottom out at 50. For example, a raw total of 20 is
            // reported as 50.
            if (result < 50)
            {
                result = 50;
            }
            return result;
        }

        private int GetSaleChannelScore()
        {
            int result = 0;

            // The penalties are 5 for a switch device, 7 for a repair device, 10 for a spare and
            // 15 for a code-modified one. A normal channel, or any other value, costs 0.
            switch (detailsInfo.Devicechnnel)
            {
                case DeviceChannel.OfficialSwitchDevice:
                    result = 5;
                    break;

                case DeviceChannel.OfficialRepairDevice:
                    result = 7;
                    break;

                case DeviceChannel.SpareDevice:
                    result = 10;
                    break;

                case DeviceChannel.CodeModificationDevice:
                    result = 15;
                    break;

                default: // normal device
                    break;
            }

            ComHelper.Loger.WriteLine("Sale score is: " + result + ", Sale Channel is: "
                + detailsInfo.Devicechnnel + ", Sale modle is: " + detailsInfo.SalesModel
                , ComHelper.LogerLevel.Error);

            return result;
        }

        private int GetBatterLifeScore()
        {
            int result = 0;

            // Health of 0.9 or more costs 0, 0.8 up to 0.9 costs 2, and below 0.8 costs 10. A NaN
            // value fails all three tests and costs 0.
            if ((detailsInfo.BatterLift - 0.9) >= 0)
            {
                result = 0;
            }
            else if ((detailsInfo.BatterLift - 0.8) >= 0)
            {
                result = 2;
            }
            else if ((detailsInfo.BatterLift - 0.8) < 0)
            {
                result = 10;
            }

            ComHelper.Loger.WriteLine("Sale score is: " + result + ", Batter Lift is: " + detailsInfo.BatterLift,
                ComHelper.LogerLevel.Error);

            return result;
        }

        /// <summary>
        /// Calc verify uuid
        /// </summary>
        /// <returns>true if verify passed, otherwise is not</returns>
        private bool CalcVerifyUUID()
        {
            // Serial, WiFi and Bluetooth values are joined in that order for each side. A null
            // part adds nothing to the joined string.
            string factoryUUID = factoryData.SerialNumber + factoryData.WiFiAddress + factoryData.BluetoothAddress;
            string currentUUID = detailsInfo.SerialNumber + detailsInfo.WiFiAddress + detailsInfo.BluetoothAddress;

            // Both strings are upper-cased before hashing, so a difference only in letter case
            // still passes.
            string factoryUUIDMd5 = ComHelper.HashHelper.ComputeUTF8StrMD5(factoryUUID.ToUpper());
            string currentUUIDMd5 = ComHelper.HashHelper.ComputeUTF8StrMD5(currentUUID.ToUpper());

            return string.Equals(factoryUUIDMd5, currentUUIDMd5, StringComparison.InvariantCultureIgnoreCase);
        }
        #endregion

        #region IDeviceVerification members

        public IDeviceFactoryInfo DeviceFactory
        {
            get { return factoryData; }
        }

        public IDeviceVerificationDetails DeviceDetails
        {
            get { return detailsInfo; }
        }

        public double TestingStar
        {
            get
            {
                // The first read triggers scoring; later reads return the stored rating.
                if ((dstar - 1.0) < 0.0)
                {
                    DoCalcScore();
                }

                return dstar;
            }
        }

        public int TestingScore
        {
            get
            {
                // This getter calls DoCalcScore while the score reads 100. DoCalcScore itself
                // recalculates only while no rating exists, so a genuine 100 is not recomputed.
                if (testingScore == 100)
                {
                    DoCalcScore();
                }

                return testingScore;
            }
        }

        public bool VerifyUUID
        {
            get
            {
                // A false result is recomputed on every read, while a true one is kept.
                if (!verifyUUID)
                {
                    verifyUUID = CalcVerifyUUID();
                }

                return verifyUUID;
            }
        }

        public bool VerifySerialNumber
        {
            get
            {
                // The serial numbers are compared directly, ignoring case. A blank factory serial
                // was filled from the device, so it always passes.
                return string.Equals(detailsInfo.SerialNumber, factoryData.SerialNumber
                    , StringComparison.InvariantCultureIgnoreCase);
            }
        }

        public string WarrantyDateUrl
        {
            get
            {
                // The device serial number is appended to a fixed coverage-check address; an empty
                // serial gives the bare address.
                return "https://checkcoverage.apple.com/?sn=" + detailsInfo.SerialNumber;
            }
        }

        #endregion

    }

}
