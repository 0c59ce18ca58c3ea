/*
 * Decodes iOS device identifiers into readable facts. The first character of a model number gives
 * a sales channel, the part of a regional model number before its last slash gives a sale region,
 * and the last character of a 12-character serial gives a color. Serial or board-serial fields
 * give a factory, a production week and a date. GetProductDate is the entry point for dates: a
 * 12-character serial goes through GetProductFactory, CalcProductDate and GetWeeksCount, and
 * anything else falls to ParseMainBoardSerialNumber. Every date is built by CalcDateByWeeks, which
 * counts whole weeks from the Sunday on or before the year's first day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ComHelper;

namespace iOSDeviceManager.Connect
{
    /// <summary>
    /// Holds only static members; SaleAddressDic, ProductFactory and snTable are built once with
    /// the type and are only read afterwards.
    /// </summary>
    class DeviceInfoData
    {
        /// <summary>
        /// 设备渠道
        /// </summary>
        /// <param name="modelNumber"></param>
        /// <returns></returns>
        public static DeviceChannel GetDeviceChannel(string modelNumber)
        {
            DeviceChannel deviceChannel = DeviceChannel.Normal;
            // Only the first character decides the channel, and it is upper-cased, so "m" and "M"
            // both give Normal. The string must hold at least one character, because Substring(0,
            // 1) throws on an empty string and a null reference throws as well. Any unlisted
            // character, such as "P" or "7", falls to the default case.
            string str = modelNumber.Substring(0, 1).ToUpper();

            switch (str)
            {
                case "M"://正常渠道
                    deviceChannel = DeviceChannel.Normal;
                    break;
                case "N"://官换机
                    deviceChannel = DeviceChannel.OfficialSwitchDevice;
                    break;
                case "F"://官方维修机
                    deviceChannel = DeviceChannel.OfficialRepairDevice;
                    break;
                case "3"://备货机
                    deviceChannel = DeviceChannel.SpareDevice;
                    break;
                default:
                    deviceChannel = DeviceChannel.CodeModificationDevice;//改码机
                    break;
            }

            return deviceChannel;
        }
        /// <summary>
        /// 设备销售区域(使用带后缀的产品型号)
        /// </summary>
        /// <param name="regioninfo"></param>
        /// <returns></returns>
        public static string GetSaleRegion(string regioninfo)
        {
            // "US" is returned when the input is empty, has no slash, or has a prefix that is not
            // a key of SaleAddressDic.
            string saleRegion = "US";

            try
            {
                if(!string.IsNullOrEmpty(regioninfo))
                {
                    // LastIndexOf keeps everything before the final slash as the key, so "LL/A"
                    // looks up "LL" and gives "US", and "ZA/A" gives "Singapore". The dictionary
                    // uses its default, case-sensitive comparer, so "ll/A" misses and keeps the
                    // default. A slash at index 0 gives an empty key, which matches no entry.
                    int slashIndex = regioninfo.LastIndexOf("/");

                    if (slashIndex >= 0)
                    {
                        string regionCode = regioninfo.Substring(0, slashIndex);

                        string region;
                        if (SaleAddressDic.TryGetValue(regionCode, out region))
                        {
                            saleRegion = region;
                        }
                    }
                }
            }
            catch
            { 
            
            }

            return saleRegion;
        }
        /// <summary>
        /// 设备颜色判断：
        /// 通过序列号末尾的字母来判断
        /// </summary>
        /// <param name="serialnumber"></param>
        /// <returns></returns>
        public static string GetDeviceColor(string serialnumber)
        {
            string color = string.Empty;

            // Only a serial of exactly 12 characters is decoded; null, empty or any other length
            // gives string.Empty.
            if (!string.IsNullOrEmpty(serialnumber)&&serialnumber.Length == 12)
            {
                // The last character is matched case-sensitively, so a lowercase letter or an
                // unlisted character such as "A" leaves the empty string. For example, a serial
                // ending in "Z" gives "Silver".
                switch (serialnumber.Substring(serialnumber.Length - 1, 1))
                {
                    case "K":
                    case "P":
                    case "F":
                    case "V":
                        color = "Gold";
                        break;
                    case "W":
                    case "G":
                    case "L":
                    case "Q":
                        color = "Midnight Green";
                        break;
                    case "D":
                    case "J":
                    case "N":
                    case "T":
                    case "Z":
                        color = "Silver";//銀色
                        break;
                    case "M":
                    case "H":
                    case "X":
                        color = "Space Gray";
                        break;
                    default:
                        break;
                }
            }

            return color;
        }
        /// <summary>
        /// 获得产品生产日期
        /// </summary>
        /// <param name="serialnumber"></param>
        /// <returns></returns>
        public static void GetProductDate(string serialnumber,string mainboardSerialNumber,string producttype,out DateTime productDate, out int nweek, out string productFactory)
        {
            // These defaults are what the caller gets when the serial is not 12 characters and
            // either the board serial or the product type is empty.
            productFactory = "China";
            productDate = DateTime.MinValue;
            nweek = 0;
            //如果当前的设备序列号为空，则读取当前主板的序列号
            if (!string.IsNullOrEmpty(serialnumber) && serialnumber.Length == 12)
            {
                // In a 12-character serial, characters 0–1 are the plant code and characters 3–4
                // are the year-and-week pair; character 2 is not read here. For example, if
                // characters 3–4 are "F5", GetYear("F") gives 2021 and GetWeeksCount gives 5. The
                // date is then five weeks after the Sunday on or before the first day of 2021.
                string plantId = serialnumber.Substring(0, 2);
                string prodate = serialnumber.Substring(3, 2);             

                productFactory = GetProductFactory(plantId);
                productDate = CalcProductDate(prodate);
                // The week is recomputed from the same pair, so it equals the week count
                // CalcProductDate used for the date.
                nweek= GetWeeksCount(prodate);
            }
            else if (!string.IsNullOrEmpty(mainboardSerialNumber)&&!string.IsNullOrEmpty(producttype))
            {
                // On this path the factory becomes "USA" whatever the board serial holds; no plant
                // code is read.
                productFactory = "USA";

                 // The serial passed here is null, empty, or non-empty with a length other than
                 // 12, and ParseMainBoardSerialNumber switches on exactly that. Its return value
                 // is discarded.
                 ParseMainBoardSerialNumber(serialnumber, mainboardSerialNumber, producttype, out productDate, out nweek);
            }
        }
        
        /// <summary>
        /// 根据序列号来判断制造日期和原产地
        /// </summary>
        /// <param name="sernumber"></param>
        /// <param name="productDate"></param>
        private static void ParseSerialNumber(string sernumber,string producttype, out DateTime productDate, out string productFactory)
        {
            productFactory = "China";
            productDate = DateTime.MinValue;
            try
            {
                if (!string.IsNullOrEmpty(sernumber))
                {
                    string plantId = sernumber.Substring(0, 2);
                    string Prodrom = sernumber.Substring(2, 1);
                    string prodate = sernumber.Substring(3, 2);
                    string xic = sernumber.Substring(5, 3);
                    string lineno = sernumber.Substring(sernumber.Length - 4, 3);
                    string cno = sernumber.Substring(sernumber.Length - 1, 1);                    
                       
                    productDate =CalcProductDate(prodate);
                    productFactory = GetProductFactory(plantId);
                    
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("ParseSerialNumber failed: ", ex);
            }            
           
        }

        /// <summary>
        /// 原产地
        /// </summary>
        /// <param name="plantId"></param>
        /// <returns></returns>
        private static string GetProductFactory(string plantId)
        {
            string productFactory = "China";

            try
            {
                if (!string.IsNullOrEmpty(plantId))
                {
                    // An exact two-character match in ProductFactory wins, compared
                    // case-sensitively. On a miss, TryGetValue writes null into productFactory, so
                    // it is reset to "China" before the fallback on the upper-cased first
                    // character. For example, "F9" is not a key and gives "Fountain Colorado,
                    // USA", while "F1" is a key and gives "Foxconn Zhengzhou China". First letters
                    // other than F, E, D and C keep "China".
                    if (!ProductFactory.TryGetValue(plantId, out productFactory))
                    {
                        productFactory = "China";
                        switch (plantId.Substring(0, 1).ToUpper())
                        {
                            case "F":
                            case "E":
                                productFactory = "Fountain Colorado, USA";//美国
                                break;
                            case "D":
                                productFactory = "Foxconn Chengdu China";//成都
                                break;
                            case "C":
                                productFactory = "Foxconn Shenzhen China";//深圳
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("GetProductFactory failed: " + plantId, ex);
            }

            return productFactory;
        }

        /// <summary>
        /// Turns a two-character year-and-week pair into a date. GetYear reads the upper-cased
        /// first character, GetWeeksCount picks the week from both characters, and CalcDateByWeeks
        /// combines them. An empty pair returns DateTime.MinValue. A one-character pair makes
        /// GetWeeksCount's second Substring throw, so the exception is logged and DateTime.MinValue
        /// is returned.
        /// </summary>
        private static DateTime CalcProductDate(string prodate)
        {
            try
            {
                if (!string.IsNullOrEmpty(prodate))
                {
                    int year = GetYear(prodate.Substring(0, 1).ToUpper());
                    int nweeks = GetWeeksCount(prodate);

                    return CalcDateByWeeks(year, nweeks);
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("CalcProductDate failed:" + prodate, ex);
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Maps a year character to a calendar year, two letters per year, so "K" and "L" both give
        /// 2013. Empty input gives 0. Any non-empty character that is not listed, including a digit
        /// or a lowercase letter, keeps the starting value 2020. The match is case-sensitive, which
        /// is why CalcProductDate upper-cases the character first.
        /// </summary>
        private static int GetYear(string yearsig)
        {
            int year = 0;
            if (!string.IsNullOrEmpty(yearsig))
            {
                year = 2020;
                switch (yearsig)
                {
                    case "C":
                    case "D":
                        year = 2020;
                        break;
                    case "F":
                    case "G":
                        year = 2021;
                        break;
                    case "H":
                    case "J":
                        year = 2012;
                        break;
                    case "K":
                    case "L":
                        year = 2013;
                        break;
                    case "M":
                    case "N":
                        year = 2014;
                        break;
                    case "P":
                    case "Q":
                        year = 2015;
                        break;
                    case "R":
                    case "S":
                        year = 2016;
                        break;
                    case "T":
                    case "V":
                        year = 2017;
                        break;
                    case "W":
                    case "X":
                        year = 2018;
                        break;
                    case "Y":
                    case "Z":
                        year = 2019;
                        break;
                    default:
                        break;
                }
            }

            return year;
        }

        /// <summary>
        /// Maps a first-half week character to weeks 1–27. Digits 1–9 give 1–9, then C, D, F, G, H,
        /// J, K, L, M, N, P, Q, R, T, V, W, X, Y give 10–27, in the same order as snCode in
        /// ParseMainBoardSerialNumber. The digit 0, the letters A, B, E, I, O, S, U, Z, lowercase
        /// input and empty input all give 0.
        /// </summary>
        private static int GetFirstHalf(string datesign)
        {
            int days = 0;

            if (!string.IsNullOrEmpty(datesign))
            {
                switch (datesign)
                {
                    case "1":
                        days = 1;
                        break;
                    case "2":
                        days = 2;
                        break;
                    case "3":
                        days = 3;
                        break;
                    case "4":
                        days = 4;
                        break;
                    case "5":
                        days = 5;
                        break;
                    case "6":
                        days = 6;
                        break;
                    case "7":
                        days = 7;
                        break;
                    case "8":
                        days = 8;
                        break;
                    case "9":
                        days = 9;
                        break;
                    case "C":
                        days = 10;
                        break;
                    case "D":
                        days = 11;
                        break;
                    case "F":
                        days = 12;
                        break;
                    case "G":
                        days = 13;
                        break;
                    case "H":
                        days = 14;
                        break;
                    case "J":
                        days = 15;
                        break;
                    case "K":
                        days = 16;
                        break;
                    case "L":
                        days = 17;
                        break;
                    case "M":
                        days = 18;
                        break;
                    case "N":
                        days = 19;
                        break;
                    case "P":
                        days = 20;
                        break;
                    case "Q":
                        days = 21;
                        break;
                    case "R":
                        days = 22;
                        break;
                    case "T":
                        days = 23;
                        break;
                    case "V":
                        days = 24;
                        break;
                    case "W":
                        days = 25;
                        break;
                    case "X":
                        days = 26;
                        break;
                    case "Y":
                        days = 27;
                        break;
                    default:
                        break;
                }
            }

            return days;
        }

        /// <summary>
        /// Uses the same character order as GetFirstHalf, shifted by 27 to weeks 28–53, so "1"
        /// gives 28 and "X" gives 53. "Y" is not listed here, so it gives 0, as do all other
        /// unlisted characters and empty input.
        /// </summary>
        private static int GetSecondHalf(string datesign)
        {
            int days = 0;

            if (!string.IsNullOrEmpty(datesign))
            {
                switch (datesign)
                {
                    case "1":
                        days = 28;
                        break;
                    case "2":
                        days = 29;
                        break;
                    case "3":
                        days = 30;
                        break;
                    case "4":
                        days = 31;
                        break;
                    case "5":
                        days = 32;
                        break;
                    case "6":
                        days = 33;
                        break;
                    case "7":
                        days = 34;
                        break;
                    case "8":
                        days = 35;
                        break;
                    case "9":
                        days = 36;
                        break;
                    case "C":
                        days = 37;
                        break;
                    case "D":
                        days = 38;
                        break;
                    case "F":
                        days = 39;
                        break;
                    case "G":
                        days = 40;
                        break;
                    case "H":
                        days = 41;
                        break;
                    case "J":
                        days = 42;
                        break;
                    case "K":
                        days = 43;
                        break;
                    case "L":
                        days = 44;
                        break;
                    case "M":
                        days = 45;
                        break;
                    case "N":
                        days = 46;
                        break;
                    case "P":
                        days = 47;
                        break;
                    case "Q":
                        days = 48;
                        break;
                    case "R":
                        days = 49;
                        break;
                    case "T":
                        days = 50;
                        break;
                    case "V":
                        days = 51;
                        break;
                    case "W":
                        days = 52;
                        break;
                    case "X":
                        days = 53;
                        break;                    
                    default:
                        break;
                }
            }

            return days;
        }

        /// <summary>
        /// 获取所谓的年周
        /// </summary>
        /// <param name="prodate"></param>
        /// <returns></returns>
        private static int GetWeeksCount(string prodate)
        {
            int nweeks = 0;

            if (!string.IsNullOrEmpty(prodate))
            {
                // The first character picks the half. One letter of each year pair (C, F, H, K, M,
                // P, R, T, W, Y) selects GetFirstHalf; anything else, including D, G, S or a
                // digit, selects GetSecondHalf. The year letter is compared ignoring case, but the
                // week character is passed unchanged, so a lowercase week letter gives 0. For
                // example, "F5" gives 5 and "G5" gives 32. A one-character input throws from the
                // second Substring.
                string first = prodate.Substring(0, 1);
                string second = prodate.Substring(1, 1);

                if (first.Equals("C", StringComparison.InvariantCultureIgnoreCase)
                    || first.Equals("F", StringComparison.InvariantCultureIgnoreCase)
                    || first.Equals("H", StringComparison.InvariantCultureIgnoreCase)
                    || first.Equals("K", StringComparison.InvariantCultureIgnoreCase)
                    || first.Equals("M", StringComparison.InvariantCultureIgnoreCase)
                    || first.Equals("P", StringComparison.InvariantCultureIgnoreCase)
                    || first.Equals("R", StringComparison.InvariantCultureIgnoreCase)
                    || first.Equals("T", StringComparison.InvariantCultureIgnoreCase)
                    || first.Equals("W", StringComparison.InvariantCultureIgnoreCase)
                    || first.Equals("Y", StringComparison.InvariantCultureIgnoreCase))
                {
                    nweeks = GetFirstHalf(second);    
                }
                else
                {
                    nweeks = GetSecondHalf(second); 
                }
            }

            return nweeks;
        }

        /// <summary>
        /// Moves back from the first day of the year to the Sunday on or before it, because
        /// DayOfWeek counts Sunday as 0, then adds nweeks whole weeks. For example, when the year
        /// starts on a Friday (DayOfWeek 5), the start moves back 5 days, and nweeks 3 lands 21
        /// days after that Sunday. nweeks 0 returns the Sunday itself. A year outside 1–9999, such
        /// as 0, makes the DateTime constructor throw.
        /// </summary>
        private static DateTime CalcDateByWeeks(int year,int nweeks)
        {
            DateTime start=new DateTime(year,1,1);
            DateTime firstdate = start.AddDays(-(int)start.DayOfWeek);
            DateTime productdate = firstdate.AddDays(nweeks * 7);

            return productdate;
        }

        /// <summary>
        /// One row of snTable holds a year character, its year as text, and a half flag. In
        /// ParseMainBoardSerialNumber, half 0 counts the week from position plus one, and half 1
        /// adds the 27 characters of snCode to the position.
        /// </summary>
        private struct SnTable
        {
            public Char code;
            public String year;
            public int half;

            public SnTable(Char code, String year, int half)
            {
                this.code = code;
                this.year = year;
                this.half = half;
            }
        };
        

        /// <summary>
        /// Maps the region part of a regional model number, the text before its last slash, to a
        /// country or a list of countries. Keys are one or two upper-case letters, and
        /// GetSaleRegion is the only reader.
        /// </summary>
        static Dictionary<string, string> SaleAddressDic = new Dictionary<string, string>()
        {
            {"A","Canada"},
            {"AA","UAE"},
            {"AB","Saudi Arabia, UAE, Qatar, Jordan, Egypt"},
            {"AE","UAE, Bahrain, Kuwait, Qatar, Saudi Arabia"},
            {"AH","Bahrain, Kuwait"},
            {"B","UK and Ireland"},
            {"BG","Bulgaria"},
            {"BR","Brazil"},
            {"BT","UK"},
            {"BZ","Brazil"},
            {"C","Canada"},
            {"CL","Canada"},
            {"CH","China"},
            {"CI","Paraguay"},
            {"CM","Hungary, Croatia"},
            {"CR","Croatia"},
            {"CS","Slovakia, the Czech Republic"},
            {"CN","Slovakia"},
            {"CZ","Czech Republic"},
            {"D","Germany"},
            {"DM","Germany"},
            {"DN","Austria, Germany, Netherlands"},
            {"E","Mexico"},
            {"EE","Estonia"},
            {"ET","Estonia"},
            {"EL","Estonia, Latvia"},
            {"ER","Ireland"},
            {"F","France"},
            {"FB","France, Luxembourg"},
            {"FD","Austria, Liechtenstein, Switzerland"},
            {"FS","Finland"},
            {"GB","Greece"},
            {"GR","Greece"},
            {"GH","Hungary"},
            {"GP","Portugal"},
            {"HB","Israel"},
            {"HC","Hungary, Bulgaria"},
            {"HN","India"},
            {"IN","India"},
            {"IP","Portugal, Italy"},
            {"ID","Indonesia"},
            {"J","Japan"},
            {"JP","Japan"},
            {"K","Sweden"},
            {"KH","South Korea, China"},
            {"KN","Denmark and Norway"},
            {"KS","Finland and Sweden"},
            {"LA","Guatemala, Honduras, Colombia, Costa Rica, Peru, El Salvador, Ecuador, Nicaragua, Barbados, Dominican Republic, Panama, Puerto Rico"},
            {"LE","Argentina"},
            {"LL","US"},
            {"LP","Poland"},
            {"LT","Lithuania"},
            {"LV","Latvia"},
            {"LZ","Paraguay, Chile and Uruguay"},
            {"MG","Hungary"},
            {"MM","Montenegro, Albania and Macedonia"},
            {"MO","Macau and Hong Kong of China"},
            {"MY","Malaysia"},
            {"ND","Netherlands"},
            {"NF","Belgium, France, Luxembourg, Portugal"},
            {"PK","Poland, Finland"},
            {"PL","Poland"},
            {"PM","Poland"},
            {"PO","Portugal"},
            {"PP","Philippines"},
            {"PY","Spain"},
            {"QB","Russia"},
            {"QN","Sweden, Denmark, Iceland, Norway"},
            {"QL","Spain, Italy, Portugal"},
            {"RK","Kazakhstan"},
            {"RM","Russia, Kazakhstan"},
            {"RO","Romania"},
            {"RP","Russia"},
            {"RS","Russia"},
            {"RU","Russia"},
            {"RR","Russia, Moldova"},
            {"SE","Serbia"},
            {"SL","Slovakia"},
            {"SO","South Africa"},
            {"SU","Ukraine"},
            {"T","Italy"},
            {"TA","Taiwan of China"},
            {"TH","Thailand"},
            {"TU","Turkey"},
            {"TY","Italy"},
            {"UA","Ukraine"},
            {"VC","Canada"},
            {"VN","Vietnam"},
            {"X","Australia, New Zealand"},
            {"Y","Spain"},
            {"ZA","Singapore"},
            {"ZD","Luxembourg, Austria, Belgium, Monaco, Germany, France, Netherlands, Switzerland"},
            {"ZG","Denmark"},
            {"ZO","United Kingdom"},
            {"ZP","Hong Kong and Macau of China"}  ,
            {"ZQ","Jamaica"} 
        };


        /// <summary>
        /// Maps exact two-character plant codes, which are the first two characters of a serial, to
        /// a factory or country. GetProductFactory falls back to a first-letter rule for codes not
        /// listed here.
        /// </summary>
        private static Dictionary<string, string> ProductFactory = new Dictionary<string, string>()
        {
           {"1C","China"},
           {"4H","China"},
           {"7J","Hon Hai/Foxconn, China"},
           {"C0","Tech Com – Quanta Computer Subsidiary, China"},
           {"C3","Foxconn Shenzhen China"},
           {"C6","Foxconn Shenzhen China"},
           {"C7","Pentragon Shanghai China"},
           {"CK","Cork, Ireland"},
           {"CY","USA"},
           {"DL","Foxconn Chengdu China"},
           {"DM","Foxconn Chengdu China"},
           {"DN","Foxconn Chengdu China"},
           {"EE","Taiwan of China"},
           {"F1","Foxconn Zhengzhou China"},
           {"F2","Foxconn Zhengzhou China"},
           {"F4","Pentragon-Protek Shanghai China"},
           {"F7","China"},
           {"FC","Fremont, California, USA"},
           {"FK","Foxconn Zhengzhou China"},
           {"G0","Pentragon Shanghai China"},
           {"G6","Foxconn Shenzhen China"},
           {"G8","USA"},
           {"MB","Malaysia"},
           {"PT","Korea"},
           {"QP","USA"},
           {"QT","Taiwan of China"},
           {"RM","Refurbished/remanufactured"},
           {"RN","Mexico"},
           {"SG","USA"},
           {"UV","Taiwan of China"},
           {"VM","Foxconn, Pardubice, Czech Republic"},
           {"W8","Pentragon Shanghai China"},
           {"WQ","China"},
           {"XA","USA"},
           {"XB","USA"},
           {"YM","Hon Hai/Foxconn, China"}
        };

        /// <summary>
        /// 序列号年份字符及上下半年对照表
        /// </summary>
        static SnTable[] snTable = {
                        new SnTable('C', "2010", 0),
                        new SnTable('D', "2010", 1),
                        new SnTable('F', "2011", 0),
                        new SnTable('G', "2011", 1),
                        new SnTable('H', "2012", 0),
                        new SnTable('J', "2012", 1),
                        new SnTable('K', "2013", 0),
                        new SnTable('L', "2013", 1),
                        new SnTable('M', "2014", 0),
                        new SnTable('N', "2014", 1),
                        new SnTable('P', "2015", 0),
                        new SnTable('Q', "2015", 1),
                        new SnTable('R', "2016", 0),
                        new SnTable('S', "2016", 1),
                        new SnTable('T', "2017", 0),
                        new SnTable('V', "2017", 1),
                        new SnTable('W', "2018", 0),
                        new SnTable('X', "2018", 1),
                        new SnTable('Y', "2019", 0),
                        new SnTable('Z', "2019", 1),
        };

        /// <summary>
        /// Chooses the decoding by the serial's length. An empty serial hands the board serial to
        /// CalcSeriNumberDate; 11 and 12 characters decode the serial itself; 10 characters decode
        /// the board serial. The 11 and 12 cases return 1 after decoding, and the other paths
        /// return a length. A length with no case, or length 10 with an empty board serial, leaves
        /// productDate at its starting value and Week at 0.
        /// </summary>
        static int ParseMainBoardSerialNumber(string SerialNumber, string MLBSerialNumber, string ProductType, out DateTime productDate, out int Week)
        {
            int len, year = 0, nweek = 0, day = 0;
            uint tabIndex;
            int iCode = 0;
            int i = 0;
            int half = 0;
            int nWeeks;
            string yearStr;
            char c1, c2;

            // These are the 27 week characters in order. A character's position i gives week i + 1
            // in a first-half year and i + 27 in a second-half year.
            string snCode = "123456789CDFGHJKLMNPQRTVWXY";
           productDate = new DateTime(2022,9,25);
            Week = 0;

            if (string.IsNullOrEmpty(SerialNumber))
            {
                len = CalcSeriNumberDate(MLBSerialNumber, ProductType, out productDate, out Week);
            }
            else
            {
                len = SerialNumber.Length;
                switch (len)
                {
                    case 11:
                        // Character 2 is a year digit and characters 3–4 a two-digit week. Digits
                        // 6–9 are read as 2006–2009 and digits 0–5 as 2010–2015, so "8" gives 2008
                        // and "3" gives 2013. A non-numeric field parses to 0, which gives 2010
                        // for the year or week 0 for the week.
                        int.TryParse(SerialNumber.Substring(2, 1), out year);
                        int.TryParse(SerialNumber.Substring(3, 2), out nweek);
                       
                        if (year >= 6)
	                    {
		                    productDate= CalcDateByWeeks(year+2000, nweek);
	                    }
                        else
                        {
                           productDate= CalcDateByWeeks(year + 2010, nweek);
                        }
                        Week = nweek;
                        return 1;
                    case 12: //序列号位12           
                        // The serial is upper-cased so that lowercase year and week letters still
                        // match snTable and snCode, which hold only upper-case letters and digits.
                        string upperStr = SerialNumber.ToUpper();

                        c1 = upperStr.ElementAt(3);  //年份字符
                        c2 = upperStr.ElementAt(4);  //月份
                        tabIndex = 0; iCode = 0;

                        // tabIndex and iCode advance together, so both end as the index of c1 in
                        // snTable.
                        while (snTable[tabIndex].code != c1)
                        {
                            tabIndex++;
                            iCode++;

                            if (tabIndex >= snTable.Length) //年份字符不在表中视为异常
                            {
                                return c2;
                            }
                        }
               
                        i = 0;

                        // i ends as the position of c2 in snCode.
                        while (snCode[i] != c2)
                        {
                            if ((++i) >= snCode.Length)
                            {
                                while (snTable[tabIndex].code != c1)
                                {
                                    tabIndex++;
                                    iCode++;

                                    if (tabIndex >= snTable.Length) //年份字符不在表中视为异常
                                    {
                                        return c2;
                                    }
                                }
                            }
                        }

                        yearStr = snTable[iCode].year;
                        half = snTable[iCode].half;

                        int productYear = 0;

                        // Half 1 marks the second letter of a year pair, whose weeks follow on
                        // from the first letter's. For example, c1 "D" with c2 "5" (position 4)
                        // gives nWeeks 4 + 27 = 31, while "C5" gives 4 + 1 = 5.
                        if (half > 0)
                        {
                            
                            int.TryParse(yearStr,out productYear);

                            //设备机型与序列号周年不符
                            if (ProductType.Contains("iPhone"))
                            {
                                // Moves a year before 2015 ten years later on a model at or above
                                // the threshold. For example, "D" (2010) becomes 2020.
                                if (CompareProductType(ProductType, "10,0", "iPhone") > 0 && productYear < 2015)
                                {
                                    productYear += 10;
                                }
                            }
                            else if (ProductType.Contains("iPad"))
                            {
                                // For a type containing "iPad" the threshold is 7,0, so "iPad8,1"
                                // moves a 2010–2014 year ten years later, while "iPad6,11"
                                // compares as 6.11 and keeps it.
                                if (CompareProductType(ProductType, "7,0", "iPad") > 0 && productYear < 2015)
                                {
                                    productYear += 10;
                                }
                            }
                            else if (ProductType.Contains("iPod"))
                            {
                                // The comparison is at-or-above, so "iPod9,1" itself already
                                // triggers the ten-year shift.
                                if (CompareProductType(ProductType, "9,1", "iPod") > 0 && productYear < 2015)
                                {
                                    productYear += 10;
                                }
                            }
                            nWeeks = (i + snCode.Length);
                        }
                        else
                        {
                            int.TryParse(yearStr, out productYear);
                            //设备机型与序列号周年不符
                            if (ProductType.Contains("iPhone"))
                            {
                                if (CompareProductType(ProductType, "10,0", "iPhone") > 0 && productYear < 2015)
                                {
                                    productYear += 10;
                                }
                            }
                            else if (ProductType.Contains("iPad"))
                            {
                                if (CompareProductType(ProductType, "7,0", "iPad") > 0 && productYear < 2015)
                                {
                                    productYear += 10;
                                }
                            }
                            else if (ProductType.Contains("iPod"))
                            {
                                if (CompareProductType(ProductType, "9,1", "iPod") > 0 && productYear < 2015)
                                {
                                    productYear += 10;
                                }
                            }
                            nWeeks = (i + 1);
                        }                      

                    productDate=CalcDateByWeeks(productYear, nWeeks); 

                    // Week reports the computed index, 1–27 for a first-half letter or 27–53 for a
                    // second-half letter.
                    Week = nWeeks;
                    return 1;
                    case 10://423B8816UYUG
                        // Length 10 reads the date from the board serial instead, using the same
                        // layout as CalcSeriNumberDate. An 18-character board serial has the year
                        // digit at 2, the week at 3–4 and the day digit at 5. Any other length
                        // shifts each field one place right and needs at least 7 characters, or
                        // Substring throws.
                        if (!string.IsNullOrEmpty(MLBSerialNumber))
                        {
                            len = MLBSerialNumber.Length;

                            if (len == 18)
                            {
                                int.TryParse(MLBSerialNumber.Substring(2, 1), out year);
                                int.TryParse(MLBSerialNumber.Substring(3, 2), out nweek);

                                tabIndex = 5;
                            }
                            else
                            {
                                int.TryParse(MLBSerialNumber.Substring(3, 1), out year);
                                int.TryParse(MLBSerialNumber.Substring(4, 2), out nweek);

                                tabIndex = 6;
                            }

                            int.TryParse(MLBSerialNumber.Substring((int)tabIndex, 1), out day);

                            // The digit is a year offset from 2010, so "4" gives 2014. On a model
                            // type at or above its family's threshold, a year below 2015 is
                            // counted from 2020 instead, giving 2024. A non-numeric digit parses
                            // to 0, giving 2010 or 2020.
                            productYear = year + 2010;

                            //设备机型与序列号周年不符
                            if (ProductType.Contains("iPhone"))
                            {
                                if (CompareProductType(ProductType, "10,0", "iPhone") > 0 && productYear < 2015)
                                {
                                    productYear = year + 2020;
                                }
                            }
                            else if (ProductType.Contains("iPad"))
                            {
                                if (CompareProductType(ProductType, "7,0", "iPad") > 0 && productYear < 2015)
                                {
                                    productYear = year + 2020;
                                }
                            }
                            else if (ProductType.Contains("iPod"))
                            {
                                if (CompareProductType(ProductType, "9,1", "iPod") > 0 && productYear < 2015)
                                {
                                    productYear = year + 2020;
                                }
                            }

                            productDate=CalcDateByWeeks(productYear, nweek);
                            
                            Week = nweek;

                            // This path returns the board serial's length, not the 1 that the 11
                            // and 12 cases return.
                            return len;
                        }

                        // With an empty board serial, control leaves the switch and returns 10
                        // with the starting productDate and Week 0.
                        break;
                }
            }
            // This is reached with CalcSeriNumberDate's result for an empty serial, or with the
            // serial's own length when no case handled it.
            return len;
        }

        /// <summary>
        /// Reads the year digit and the two-digit week from a board serial. It uses the same layout
        /// as the 10-character branch above, gives the week through wnum and returns the board
        /// serial's length, or 0 when it is empty. A non-digit year or week parses as 0.
        /// </summary>
        static int CalcSeriNumberDate(string seriNumber, string ProductType, out DateTime productDate, out int wnum)
        {
            int len = 0;
            wnum = 0;
            productDate = DateTime.MinValue;
            if (!string.IsNullOrEmpty(seriNumber))
            {
                len = seriNumber.Length;

                uint tabIndex;
                int nYear,wnyear, week;
                // Any board serial length other than 18 takes the shifted layout, which reads the
                // day field at index 6, so a board serial shorter than 7 characters throws from
                // Substring.
                if (len == 18)
                {
                    int.TryParse(seriNumber.Substring(2, 1), out wnyear);
                    int.TryParse(seriNumber.Substring(3, 2), out week);

                    tabIndex = 5;
                }
                else
                {
                    int.TryParse(seriNumber.Substring(3, 1), out wnyear);
                    int.TryParse(seriNumber.Substring(4, 2), out week);

                    tabIndex = 6;
                }

                int day;
                int.TryParse(seriNumber.Substring((int)tabIndex, 1), out day);

                // The year digit counts from 2010, and from 2020 when CompareProductType places
                // the model at or above its family's threshold and the year would fall before
                // 2015. ProductType must not be null, since Contains is called on it;
                // GetProductDate checks this before calling.
                nYear = wnyear + 2010;
                //设备机型与序列号周年不符
                if (ProductType.Contains("iPhone"))
                {
                    if (CompareProductType(ProductType, "10,0", "iPhone") > 0 && nYear < 2015)
                    {
                        nYear = wnyear + 2020;
                    }
                }
                else if (ProductType.Contains("iPad"))
                {
                    if (CompareProductType(ProductType, "7,0", "iPad") > 0 && nYear < 2015)
                    {
                        nYear = wnyear + 2020;
                    }
                }
                else if (ProductType.Contains("iPod"))
                {
                    if (CompareProductType(ProductType, "9,1", "iPod") > 0 && nYear < 2015)
                    {
                        nYear = wnyear + 2020;
                    }
                }

                productDate=CalcDateByWeeks(nYear, week);
               
                // wnum gets the raw two-digit week field, which is 0 when that field is not
                // numeric.
                wnum = week;              
            }

            return len;
        }

        private static int CalcMBSNDate(int Value, int weekIndex, out int year, out int month, out int week, out int day)
        {
            year = 0; month = 0; week = 0; day = 0;

            Int64 seconds = 0;
            
            DateTime baseDate = new DateTime(Value - 1900, 1, 1);
            seconds = (Int64)(DateTime.Now - baseDate).TotalSeconds;

            DateTime dt = DateTime.Now.ToLocalTime();
            int days = 7 * weekIndex - (int)dt.DayOfWeek;

            seconds += 24L * 3600 * days;

            DateTime resultDate = dt.AddSeconds(seconds).ToLocalTime();

            int resultYear = resultDate.Year + 1900;
            if (resultYear == Value)
            {
                year = resultYear;
                month = resultDate.Month + 1;
                day = resultDate.Day;
            }
            else
            {
                year = Value;
                month = 12;
                day = 31;
            }

            week = weekIndex;

            return week;
        }

        /// <summary>
        /// Returns 1 when the text after signType in productType, read as a Version with commas
        /// turned into dots, is at or above compareType, and 0 otherwise. For example, "iPhone12,1"
        /// against "10,0" compares 12.1 with 10.0 and gives 1, while "iPhone8,1" gives 0. An empty
        /// argument or a productType without signType gives 0. Text that Version cannot parse, such
        /// as "iPhone12" with no minor part, throws inside the try and gives 1.
        /// </summary>
        static int CompareProductType(string productType, string compareType, string signType)
        {
            if (!string.IsNullOrEmpty(productType) && !string.IsNullOrEmpty(compareType) && !string.IsNullOrEmpty(signType))
            {
                try
                {
                    string typeVal1 = string.Empty;
                    string typeVal2 = string.Empty;

                    int index = productType.IndexOf(signType);

                    if (index >= 0)
                    {
                        typeVal1 = productType.Substring(index + signType.Length);

                        Version val1 = new Version(typeVal1.Replace(",", "."));
                        Version val2 = new Version(compareType.Replace(",", "."));

                        if (val1 >= val2)
	                    {
		                    return 1;
	                    }
                    }                  
                }
                catch
                {
                    return 1;
                }
            }

            return 0;
        }
    }
}
