namespace iOSDeviceManager.Helper
{
    /// <summary>
    /// One row of the recovery lookup table. It pairs the identifiers a device reports in recovery
    /// mode with its product identifier, display name and hardware model. Fields are public and
    /// mutable, and every row shares the single static table below.
    /// </summary>
    public class RecoveryInfo
    {
        /// <summary>
        /// Display name shown to the user. Several rows may share one name.
        /// </summary>
        public string productName;
        /// <summary>
        /// Product identifier such as "iPhone7,2". It can repeat across rows when one product has
        /// more than one chip or model variant.
        /// </summary>
        public string productType;
        /// <summary>
        /// Chip identifier. FindRecoveryInfo compares it with the chip value passed in when no
        /// recovery type matches.
        /// </summary>
        public uint cpid;
        /// <summary>
        /// Combined recovery identifier and the primary lookup key. For most rows it is boardid
        /// shifted left by 24 bits, OR'd with the chip id. For example, boardid 4 and cpid 0x8930
        /// give (4 &lt;&lt; 24) | 0x8930 = 0x4008930, and boardid 0 gives the bare chip id 0x8930.
        /// </summary>
        public ulong recoveryType;
        /// <summary>
        /// Board identifier. Together with cpid it forms the fallback key used when recoveryType
        /// finds no match.
        /// </summary>
        public int boardid;
        /// <summary>
        /// Hardware model string, kept as written. Case is not normalised (for example "n94ap" and
        /// "D53gAP").
        /// </summary>
        public string hardwareModel;
        /// <summary>
        /// The parameter order (type, name, hardware, board, chip, recovery type) differs from the
        /// field order. Table rows must follow the parameter order, or values land in the wrong
        /// fields without any compile error, because neighbouring strings and numbers share types.
        /// </summary>
        public RecoveryInfo(string ptype, string pname, string hardware, int boardid, uint cid, ulong rtype)
        {
            productName = pname;
            productType = ptype;
            cpid = cid;
            this.boardid = boardid;
            hardwareModel = hardware;
            recoveryType = rtype;
        }
    }

    /// <summary>
    /// Maps identifiers read from a device in recovery mode to a known product.
    /// </summary>
    public static class RecoverySearch
    {
        /// <summary>
        /// Array order matters for lookups. On an exact recoveryType match the earliest row wins.
        /// On a board and chip fallback the latest matching row wins. Some recoveryType values
        /// appear in more than one row (for example 0x1A008027 and 0x16008010), so only the first
        /// such row is ever returned by exact match. New rows should be placed with that in mind.
        /// </summary>
        private static RecoveryInfo[] recoveryArray =
            new RecoveryInfo[] {
                // iPhone 1G (Multi-Touch) (m68ap)
                new RecoveryInfo("iPhone1,1", "iPhone 1G", "m68ap", 0, 0x8900, 0x1100),
                
                // iPhone 3G (n82ap)
                new RecoveryInfo("iPhone1,2", "iPhone 3G", "n82ap", 4, 0x8900, 0x3100),
                new RecoveryInfo("iPhone1,2", "iPhone 3G", "n82ap", 4, 0x8900, 0x4008900),
                
                // iPhone 3GS (n88ap)
                new RecoveryInfo("iPhone2,1", "iPhone 3GS", "n88ap", 0, 0x8920, 0x8920),
                
                // iPhone 4 (n90ap)
                new RecoveryInfo("iPhone3,1", "iPhone 4", "n90ap", 0, 0x8930, 0x8930),
                // iPhone 4 GSM Rev A (n90bap)
                new RecoveryInfo("iPhone3,2", "iPhone 4", "n90bap", 4, 0x8930, 0x8930),
                new RecoveryInfo("iPhone3,2", "iPhone 4", "n90bap", 4, 0x8930, 0x4008930),
                // iPhone 4 CDMA/Verizon/Sprint (n92ap)
                new RecoveryInfo("iPhone3,3", "iPhone 4", "n92ap", 6, 0x8930, 0x6008930),
                // iPhone 4s (n94ap)
                new RecoveryInfo("iPhone4,1", "iPhone 4s", "n94ap", 8, 0x8940, 0x8008940),
                
                // iPhone 5 (GSM) (n41ap)
                new RecoveryInfo("iPhone5,1", "iPhone 5", "n41ap", 0, 0x8950, 0x8950),
                // iPhone 5 (Global/CDMA) (n42ap)
                new RecoveryInfo("iPhone5,2", "iPhone 5", "n42ap", 2, 0x8950, 0x2008950),
                
                // iPhone 5c (GSM) (n48ap)
                new RecoveryInfo("iPhone5,3", "iPhone 5c", "n48ap", 10, 0x8950, 0xA008950),
                // iPhone 5c (Global/CDMA) (n49ap)
                new RecoveryInfo("iPhone5,4", "iPhone 5c", "n49ap", 14, 0x8950, 0xE008950),
                
                // iPhone 5s (GSM) (n51ap)
                new RecoveryInfo("iPhone6,1", "iPhone 5s", "n51ap", 0, 0x8960, 0x8960),
                // iPhone 5s (Global/CDMA) (n53ap)
                new RecoveryInfo("iPhone6,2", "iPhone 5s", "n53ap", 2, 0x8960, 0x2008960),
                
                // iPhone 6 (n61ap)
                new RecoveryInfo("iPhone7,2", "iPhone 6", "n61ap", 6, 0x7000, 0x6007000),
                
                // iPhone 6 Plus (n56ap)
                new RecoveryInfo("iPhone7,1", "iPhone 6 Plus", "n56ap", 4, 0x7000, 0x4007000),
                
                // iPhone 6s
                new RecoveryInfo("iPhone8,1", "iPhone 6s", "n71ap", 4, 0x8000, 0x4008000),
                new RecoveryInfo("iPhone8,1", "iPhone 6s", "n71ap", 4, 0x8003, 0x4008003),
                
                // iPhone 6s Plus
                new RecoveryInfo("iPhone8,2", "iPhone 6s Plus", "n66ap", 6, 0x8000, 0x6008000),
                new RecoveryInfo("iPhone8,2", "iPhone 6s Plus", "n66map", 6, 0x8003, 0x6008003),
                
                // iPhone SE
                new RecoveryInfo("iPhone8,4", "iPhone SE", "n69ap", 2, 0x8000, 0x2008000),
                new RecoveryInfo("iPhone8,4", "iPhone SE", "n69uap", 2, 0x8003, 0x2008003),
                
                // iPhone 7
                new RecoveryInfo("iPhone9,1", "iPhone 7", "d10ap", 8, 0x8010, 0x8008010),
                new RecoveryInfo("iPhone9,3", "iPhone 7", "d101ap", 12, 0x8010, 0xC008010),
                
                // iPhone 7 Plus
                new RecoveryInfo("iPhone9,2", "iPhone 7 Plus", "d11ap", 10, 0x8010, 0xA008010),
                new RecoveryInfo("iPhone9,4", "iPhone 7 Plus", "d111ap", 14, 0x8010, 0xE008010),

                // iPhone 8
                new RecoveryInfo("iPhone10,1", "iPhone 8", "d20ap", 2, 0x8015, 0x2008015),
                new RecoveryInfo("iPhone10,4", "iPhone 8", "d201ap", 10, 0x8015, 0xA008015),
                
                // iPhone 8 Plus
                new RecoveryInfo("iPhone10,2", "iPhone 8 Plus", "d21ap", 4, 0x8015, 0x4008015),
                new RecoveryInfo("iPhone10,5", "iPhone 8 Plus", "d211ap", 12, 0x8015, 0xC008015),
                
                // iPhone X
                new RecoveryInfo("iPhone10,3", "iPhone X", "d22ap", 6, 0x8015, 0x6008015),
                new RecoveryInfo("iPhone10,6", "iPhone X", "d221ap", 14, 0x8015, 0xE008015),

                // iPhone XS
                new RecoveryInfo("iPhone11,2", "iPhone XS", "d321ap", 14, 0x8020, 0xE008020),
                
                // iPhone XS Max
                new RecoveryInfo("iPhone11,4", "iPhone XS Max", "d331ap", 10, 0x8020, 0xA008020),
                new RecoveryInfo("iPhone11,6", "iPhone XS Max", "d331pap", 26, 0x8020, 0x1A008020),
                
                // iPhone XR
                new RecoveryInfo("iPhone11,8", "iPhone XR", "n841ap", 12, 0x8020, 0xC008020),
                
                // iPhone 11
                new RecoveryInfo("iPhone12,1", "iPhone 11", "n104ap", 4, 0x8030, 0x4008030),
                
                // iPhone 11 Pro
                new RecoveryInfo("iPhone12,3", "iPhone 11 Pro", "d421ap", 6, 0x8030, 0x6008030),
                
                // iPhone 11 Pro Max
                new RecoveryInfo("iPhone12,5", "iPhone 11 Pro Max", "d431ap", 2, 0x8030, 0x2008030),
                
                // iPhone 12 Mini
                new RecoveryInfo("iPhone13,1", "iPhone 12 mini", "D52gAP", 10, 0x8101, 0xA008101),
                
                // iPhone 12
                new RecoveryInfo("iPhone13,2", "iPhone 12", "D53gAP", 12, 0x8101, 0xC008101),
                
                // iPhone 12 Pro
                new RecoveryInfo("iPhone13,3", "iPhone 12 Pro", "D53pAP", 14, 0x8101, 0xE008101),
                
                // iPhone 12 Pro Max
                new RecoveryInfo("iPhone13,4", "iPhone 12 Pro Max", "D54pAP", 8, 0x8101, 0x8008101),
                

                // iPhone 13 Pro
                new RecoveryInfo("iPhone14,2", "iPhone 13 Pro", "D63AP", 12, 0x8110, 0xC008110),

                // iPhone 13 Pro Max
                new RecoveryInfo("iPhone14,3", "iPhone 13 Pro Max", "D64AP", 14, 0x8110, 0xE008110),

                // iPhone 13 Mini
                new RecoveryInfo("iPhone14,4", "iPhone 13 mini", "D16AP", 8, 0x8110, 0x8008110),
                
                // iPhone 13
                new RecoveryInfo("iPhone14,5", "iPhone 13", "D17AP", 10, 0x8110, 0xA008110),
                
                // iPhone SE (3rd generation)
                new RecoveryInfo("iPhone14,6", "iPhone SE (3rd generation)", "D49AP", 16, 0x8110, 0x10008110),

                // iPod 1G (Multi-Touch) (n45ap)
                new RecoveryInfo("iPod1,1", "iPod touch", "n45ap", 2, 0x8900, 0x2008900),
                
                // iPod 2G (Multi-Touch) (n72ap)
                new RecoveryInfo("iPod2,1", "iPod touch 2", "n72ap", 0, 0x8920, 0x8920),
                
                // iPod 3G (n18ap/n18aap)
                new RecoveryInfo("iPod3,1", "iPod touch 3", "n18ap", 2, 0x8922, 0x2008922),
                
                // iPod 4G (Retina) (n81ap)
                new RecoveryInfo("iPod4,1", "iPod touch 4", "n81ap", 8, 0x8930, 0x8008930),
                
                // iPod 5G (Retina) (n78ap)
                new RecoveryInfo("iPod5,1", "iPod touch 5", "n78ap", 0, 0x8942, 0x8942),
                
                // iPod 6G
                new RecoveryInfo("iPod7,1", "iPod touch 6", "n102ap", 16, 0x7000, 0x10007000),

                // iPod 7G
                new RecoveryInfo("iPod9,1", "iPod touch 7", "n112ap", 22, 0x8010, 0x16008010),
                new RecoveryInfo("iPod9,1", "iPod touch 7", "n112aop", 22, 0x8010, 0x16008010),

                // iPad 1G (WiFi) (k48ap)
                new RecoveryInfo("iPad1,1", "iPad 1", "k48ap", 2, 0x8930, 0x2008930),
                
                // iPad 2G (WiFi) (k93ap)
                new RecoveryInfo("iPad2,1", "iPad 2", "k93ap", 4, 0x8940, 0x4008940),
                // iPad 2G (GSM) (k94ap)
                new RecoveryInfo("iPad2,2", "iPad 2", "k94ap", 6, 0x8940, 0x6008940),
                // iPad 2G (Global/CDMA) (k95ap)
                new RecoveryInfo("iPad2,3", "iPad 2", "k95ap", 2, 0x8940, 0x2008940),
                //iPad2,4: iPad 2 - WiFi, Rev A
                new RecoveryInfo("iPad2,4", "iPad 2", "k93aap", 6, 0x8942, 0x6008942),
                
                // iPad mini
                new RecoveryInfo("iPad2,5", "iPad mini", "p105ap", 10, 0x8942, 0xA008942),
                new RecoveryInfo("iPad2,6", "iPad mini", "p106ap", 12, 0x8942, 0xC008942),
                new RecoveryInfo("iPad2,7", "iPad mini", "p107ap", 14, 0x8942, 0xE008942),
                
                // The New iPad/iPad 3G (WiFi) (j1ap)
                new RecoveryInfo("iPad3,1", "The New iPad", "j1ap", 0, 0x8945, 0x8945),
                // The New iPad/iPad 3G (CDMA/Verizon) (j2ap)
                new RecoveryInfo("iPad3,2", "The New iPad", "j2ap", 2, 0x8945, 0x2008945),
                // The New iPad/iPad 3G (GSM) (j2aap)
                new RecoveryInfo("iPad3,3", "The New iPad", "j2aap", 4, 0x8945, 0x4008945),
                
                // iPad 3G (WiFi) (p101ap)
                new RecoveryInfo("iPad3,4", "iPad with Retina display", "p101ap", 0, 0x8955, 0x8955),
                // iPad 3G (CDMA/Verizon) (p102ap)
                new RecoveryInfo("iPad3,5", "iPad with Retina display", "p102ap", 2, 0x8955, 0x2008955),
                // iPad 3G (GSM) (p103ap)
                new RecoveryInfo("iPad3,6", "iPad with Retina display", "p103ap", 4, 0x8955, 0x4008955),
                
                // iPad Air (WiFi) (j71ap)
                new RecoveryInfo("iPad4,1", "iPad Air", "j71ap", 16, 0x8960, 0x10008960),
                // iPad Air (Cellular) (j72ap)
                new RecoveryInfo("iPad4,2", "iPad Air", "j72ap", 18, 0x8960, 0x12008960),
                // iPad Air (GSM+CDMA) (j73ap)
                new RecoveryInfo("iPad4,3", "iPad Air", "j73ap", 20, 0x8960, 0x14008960),
                
                // iPad mini 2 (WiFi) (j85ap)
                new RecoveryInfo("iPad4,4", "iPad mini 2", "j85ap", 10, 0x8960, 0xA008960),
                // iPad mini 2 (Cellular) (j86ap)
                new RecoveryInfo("iPad4,5", "iPad mini 2", "j86ap", 12, 0x8960, 0xC008960),
                // iPad mini 2 (GSM+CDMA) (j87ap)
                new RecoveryInfo("iPad4,6", "iPad mini 2", "j87ap", 14, 0x8960, 0xE008960),

                // iPad mini 3 (WiFi) (j85map)
                new RecoveryInfo("iPad4,7", "iPad mini 3", "j85map", 50, 0x8960, 0x32008960),
                // iPad mini 3 (Cellular) (j86map)
                new RecoveryInfo("iPad4,8", "iPad mini 3", "j86map", 52, 0x8960, 0x34008960),
                // iPad mini 3 (GSM+CDMA) (j87map)
                new RecoveryInfo("iPad4,9", "iPad mini 3", "j87map", 54, 0x8960, 0x36008960),

                // iPad mini 4 (WiFi) (j96ap)
                new RecoveryInfo("iPad5,1", "iPad mini 4", "j96ap", 8, 0x7000, 0x8007000),
                
                // iPad mini 4 (Cellular) (j97ap)
                new RecoveryInfo("iPad5,2", "iPad mini 4", "j97ap", 10, 0x7000, 0xA007000),
                
                // iPad Air 2 (Wi-Fi) (j81ap)
                new RecoveryInfo("iPad5,3", "iPad Air 2", "j81ap", 6, 0x7001, 0x6007001),

                // iPad Air 2 (Cellular) (j82ap)
                new RecoveryInfo("iPad5,4", "iPad Air 2", "j82ap", 2, 0x7001, 0x2007001),

                // iPad Pro (9.7-inch) (Wi-Fi) (j127ap)
                new RecoveryInfo("iPad6,3", "iPad Pro (9.7-inch)", "j127ap", 8, 0x8001, 0x8008001),

                // iPad Pro (9.7-inch) (Cellular) (j128ap)
                new RecoveryInfo("iPad6,4", "iPad Pro (9.7-inch)", "j128ap", 10, 0x8001, 0xA008001),

                // iPad Pro (12.9-inch) (Wi-Fi) (j98aap)
                new RecoveryInfo("iPad6,7", "iPad Pro (12.9-inch)", "j98aap", 16, 0x8001, 0x10008001),

                // iPad Pro (12.9-inch) (Cellular) (j99aap)
                new RecoveryInfo("iPad6,8", "iPad Pro (12.9-inch)", "j99aap", 18, 0x8001, 0x12008001),

                // iPad 5 (Wi-Fi) (j71sap)
                new RecoveryInfo("iPad6,11", "iPad 5", "j71sap", 16, 0x8000, 0x10008000),
                new RecoveryInfo("iPad6,11", "iPad 5", "j71tap", 16, 0x8003, 0x10008003),

                // iPad 5 (Cellular) (j72sap)
                new RecoveryInfo("iPad6,12", "iPad 5", "j72sap", 18, 0x8000, 0x12008000),
                new RecoveryInfo("iPad6,12", "iPad 5", "j72tap", 18, 0x8003, 0x12008003),
                
                // iPad Pro (12.9-inch) (Wi-Fi) (j120ap)
                new RecoveryInfo("iPad7,1", "iPad Pro 2", "j120ap", 12, 0x8011, 0xC008011),

                // iPad Pro (12.9-inch) (Cellular) (j121ap)
                new RecoveryInfo("iPad7,2", "iPad Pro (12.9-inch) (2nd generation)", "j121ap", 14, 0x8011, 0xE008011),

                // iPad Pro (10.5-inch) (Wi-Fi) (j207ap)
                new RecoveryInfo("iPad7,3", "iPad Pro (10.5-inch)", "j207ap", 4, 0x8011, 0x4008011),

                // iPad Pro (10.5-inch) (Cellular)(j208ap)
                new RecoveryInfo("iPad7,4", "iPad Pro (10.5-inch)", "j208ap", 6, 0x8011, 0x6008011),

                // iPad 6 (Wi-Fi) (j71bap)
                new RecoveryInfo("iPad7,5", "iPad 6", "j71bap", 24, 0x8010, 0x18008010),

                // iPad 6 (Cellular) (j72bap)
                new RecoveryInfo("iPad7,6", "iPad 6", "j72bap", 26, 0x8010, 0x1A008010),

                // iPad Pro (11-inch) (Wi-Fi) (j317ap)
                new RecoveryInfo("iPad8,1", "iPad Pro (11-inch)", "j317ap", 12, 0x8027, 0xC008027),
                new RecoveryInfo("iPad8,2", "iPad Pro (11-inch)", "j317xap", 28, 0x8027, 0x1C008027),

                // iPad Pro (11-inch) (Cellular) (j318ap)
                new RecoveryInfo("iPad8,3", "iPad Pro (11-inch)", "j318ap", 14, 0x8027, 0xE008027),
                new RecoveryInfo("iPad8,4", "iPad Pro (11-inch)", "j318xap", 30, 0x8027, 0x1E008027),

                // iPad Pro (12.9-inch) (3rd generation) Wi-Fi (J320AP)
                new RecoveryInfo("iPad8,5", "iPad Pro (12.9-inch) (3rd generation)", "j320ap", 8, 0x8027, 0x8008027),
                new RecoveryInfo("iPad8,6", "iPad Pro (12.9-inch) (3rd generation)", "j320xap", 24, 0x8027, 0x18008027),

                // iPad Pro (12.9-inch) (3rd generation) Cellular (J320AP)
                new RecoveryInfo("iPad8,7", "iPad Pro (12.9-inch) (3rd generation)", "j321ap", 10, 0x8027, 0xA008027),
                new RecoveryInfo("iPad8,8", "iPad Pro (12.9-inch) (3rd generation)", "j321xap", 26, 0x8027, 0x1A008027),

                // iPad Pro (11-inch) (2nd generation) Wi-Fi (J417AP)
                new RecoveryInfo("iPad8,9", "iPad Pro (11-inch) (2nd generation)", "J417AP", 60, 0x8027, 0x1A008027),

                // iPad Pro (11-inch) (2nd generation) Cellular (J318AP)
                new RecoveryInfo("iPad8,10", "iPad Pro (11-inch) (2nd generation)", "J418AP", 62, 0x8027, 0x1A008027),

                // iPad Pro (12.9-inch) (4th generation) Wi-Fi (J420AP)
                new RecoveryInfo("iPad8,11", "iPad Pro (12.9-inch) (4th generation)", "J420AP", 56, 0x8027, 0x1A008027),

                // iPad Pro (12.9-inch) (4th generation) Cellular (J420AP)
                new RecoveryInfo("iPad8,12", "iPad Pro (12.9-inch) (4th generation)", "J421AP", 58, 0x8027, 0x1A008027),

                // iPad mini (5th generation) Wi-Fi
                new RecoveryInfo("iPad11,1", "iPad mini (5th generation)", "j210ap", 20, 0x8020, 0x14008020),

                // iPad Air (3rd generation) Wi-Fi
                new RecoveryInfo("iPad11,3", "iPad Air (3rd generation)", "j217ap", 28, 0x8020, 0x1C008020),

                // iPad Air (3rd generation) Cellular
                new RecoveryInfo("iPad11,4", "iPad Air (3rd generation)", "j218ap", 30, 0x8020, 0x1E008020),

                // iPad 8 Wi-Fi
                new RecoveryInfo("iPad11,6", "iPad 8", "J171aAP", 36, 0x8020, 0x24008020),

                // iPad 8 Cellular
                new RecoveryInfo("iPad11,7", "iPad 8", "J172aAP", 38, 0x8020, 0x26008020),

                // iPad Air (4th generation) Wi-Fi
                new RecoveryInfo("iPad13,1", "iPad Air (4th generation)", "J307AP", 4, 0x8103, 0x4008103),

                // iPad Air (4th generation) Cellular
                new RecoveryInfo("iPad13,2", "iPad Air (4th generation)", "J308AP", 6, 0x8103, 0x6008103),

                // iPad Pro (11-inch) (3rd generation) Wi-Fi (J517AP)
                new RecoveryInfo("iPad13,4", "iPad Pro (11-inch) (3rd generation)", "J517AP", 8, 0x8103, 0x8008103),
                new RecoveryInfo("iPad13,5", "iPad Pro (11-inch) (3rd generation)", "J517xAP", 10, 0x8103, 0xA008103),

                // iPad Pro (11-inch) (3rd generation) Cellular (J518AP)
                new RecoveryInfo("iPad13,6", "iPad Pro (11-inch) (3rd generation)", "J518AP", 12, 0x8103, 0xC008103),
                new RecoveryInfo("iPad13,7", "iPad Pro (11-inch) (3rd generation)", "J518xAP", 14, 0x8103, 0xE008103),

                // iPad Pro (12.9-inch) (5th generation) Wi-Fi (J522AP)
                new RecoveryInfo("iPad13,8", "iPad Pro (12.9-inch) (5th generation)", "J522AP", 24, 0x8103, 0x18008103),
                new RecoveryInfo("iPad13,9", "iPad Pro (12.9-inch) (5th generation)", "J522xAP", 26, 0x8103, 0x1A008103),

                // iPad Pro (12.9-inch) (5th generation) Cellular (J523AP)
                new RecoveryInfo("iPad13,10", "iPad Pro (12.9-inch) (5th generation)", "J523AP", 28, 0x8103, 0x1C008103),
                new RecoveryInfo("iPad13,11", "iPad Pro (12.9-inch) (5th generation)", "J523xAP", 30, 0x8103, 0x1E008103),

                // iPad Mini 6 Wi-Fi
                new RecoveryInfo("iPad14,1", "iPad Mini 6 (WiFi)", "J310AP", 4, 0x8110, 0x4008110),

                // iPad Mini 6 Cellular
                new RecoveryInfo("iPad14,2", "iPad Mini 6 (Cellular)", "J311AP", 6, 0x8110, 0x6008110),

                // Apple TV 2G (k66ap)
                new RecoveryInfo("AppleTV2,1", "Apple TV", "k66ap", 16, 0x8930, 0x10008930),
                
                // Apple TV 3G (j33ap)
                new RecoveryInfo("AppleTV3,1", "Apple TV", "j33ap", 8, 0x8942, 0x8008942),
                new RecoveryInfo("AppleTV3,2", "Apple TV", "j33iap", 0, 0x8947, 0x8947),

                // Apple TV 4G HD (j42dap)
                new RecoveryInfo("AppleTV5,3", "Apple TV", "j42dap", 52, 0x7000, 0x34007000),

                // Apple TV 4K HD (j105aap)
                new RecoveryInfo("AppleTV6,2", "Apple TV", "j105aap", 2, 0x8011, 0x2008011)
            };

        /// <summary>
        /// Finds the table row for a device in recovery mode. An exact recoveryType match is tried
        /// first, and the function returns at once on the first hit. Failing that, it uses the last
        /// row whose boardid and cpid both equal the arguments. It returns null when neither key
        /// matches, so callers must handle an unknown device.
        /// </summary>
        public static RecoveryInfo FindRecoveryInfo(ulong recoverytype, int boardid, int cip)
        {
            // Stays null unless a board and chip fallback match is seen. That null becomes the
            // result when nothing matches.
            RecoveryInfo recoveryInfo = null;
            // Scans the whole table in order. The cost is linear in the number of rows, and there
            // is no early exit for the fallback case.
            foreach (RecoveryInfo r in recoveryArray)
            {
                // The combined recovery identifier is the most specific key, so an exact match
                // overrides any fallback found earlier in the loop.
                if (r.recoveryType == recoverytype)
                {
                    // Returns immediately. Later rows with the same recoveryType are never
                    // considered.
                    return r;
                }
                else if (boardid == r.boardid && cip == r.cpid)
                {
                    // Overwritten on each later match, so the last qualifying row wins. The loop
                    // keeps going because a later row may still match recoveryType exactly. cip is
                    // an int compared with a uint field, so both are widened to long, and a
                    // negative cip never matches any row.
                    recoveryInfo = r;
                }
            }
            // Reached only when no row matched recoveryType exactly. The result is the last board
            // and chip match, or null.
            return recoveryInfo;
        }
    }
}
