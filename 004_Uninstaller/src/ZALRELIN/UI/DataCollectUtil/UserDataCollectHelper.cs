/*
 * Schedules user-data collection through the native data_api.dll, behind a lazily created shared
 * instance. The constructor turns collection off when the DLL is not beside the executable. Init
 * gathers a BaseDataInfo snapshot from AppConsts and the machine, runs data_init on the calling
 * thread, and then sends base info and a start event from a new thread. Later events each go out
 * on their own thread, and only while collectMethod is udctSparrow or udctAll. Stop sends exit and
 * quit events and calls data_stop, again on a new thread.
 */
using PublicUtils;
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Security.Principal;
using System.Security;

namespace ZALRELIN.UI.DataCollectUtil
{
    /// <summary>
    /// Category names for events. The shown code sends User_State by its enum name.
    /// </summary>
    public enum UserDataCategory
    {
        ProductInfo,
        User_State,
        PC,
        Load_File,
        Convert,
        Burn,
        Transfer,
        Toolbox,
        Edit,
        Downloader,
        Record,
        Limitation,
        FixVideoMetadata,
        VRConverte,
        GifMake,
        CDBurner,
        CDRipper,
        ImageConverter
    }
    /// <summary>
    /// Integer codes returned by the data_api.dll functions, so each value has to equal the native
    /// one; Success is 0.
    /// </summary>
    public enum SparrowResult
    {
        Success = 0,
        ReInit = 101,
        Dir = 102,
        LackInfo = 103,
        InvalidSeg = 104,
        NeedInit = 105,
        NeedBaseInfo = 106,
        BaseExt = 107,
        Thread = 201,
        Mem = 202,
        File = 203,
        ServerRet = 204,
        Net = 205,
        AnaCnf = 206,
        NotReday = 207,
        Full = 208,
        Off = 209,
        Except = 210,
        Err = 301,
    }
    /// <summary>
    /// Selects the collection path. SparrowCollect is true for udctSparrow and udctAll, and false
    /// for udctGA and udctNone.
    /// </summary>
    public enum UserDataCollectMethod
    {
        /// <summary>
        /// 通过Google Analytics收集
        /// </summary>
        udctGA,
        /// <summary>
        /// 通过sparrow收集
        /// </summary>
        udctSparrow,
        /// <summary>
        /// 不收集用户数据
        /// </summary>
        udctNone,
        udctAll
    }

    /// <summary>
    /// 全局唯一类：负责用户数据收集调度
    /// </summary>
    public class UserDataCollectHelper
    {
        /// <summary>
        /// Created by the first Instance read and reused afterwards; the getter takes no lock.
        /// </summary>
        private static UserDataCollectHelper instance;
        /// <summary>
        /// Set by InitSparrow: true only when data_init returned Success.
        /// </summary>
        private bool initResult = false;
        public static UserDataCollectHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UserDataCollectHelper();
                }
                return instance;
            }
        }
        /// <summary>
        /// 收集方式，默认是通过sparrow收集
        /// </summary>
        private UserDataCollectMethod collectMethod = UserDataCollectMethod.udctSparrow;

        /// <summary>
        /// A missing data_api.dll sets udctNone, which stops the event methods from starting
        /// threads. Init and Stop still call the native functions, and the exceptions they raise
        /// are caught.
        /// </summary>
        public UserDataCollectHelper()
        {
            try
            {
                string path = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "data_api.dll");
                if (!File.Exists(path))
                {
                    collectMethod = UserDataCollectMethod.udctNone;
                }
            }
            catch { }
        }

        public void Init()
        {
            try
            {
                //base data
                BaseDataInfo baseData = new BaseDataInfo();
                // The brand is compared in lower case against three names, each with its own
                // AppConsts track id. Any other brand leaves TrackId null.
                if (AppConsts.Brand.ToLower() == "dormetia")
                {
                    baseData.TrackId = AppConsts.SparrowID_dormeTia;
                }
                else if (AppConsts.Brand.ToLower() == "syromex")
                {
                    baseData.TrackId = AppConsts.SparrowID_Syromex;
                }
                else if (AppConsts.Brand.ToLower() == "elvador")
                {
                    baseData.TrackId = AppConsts.SparrowID_Elvador;
                }
                baseData.ProductId = AppConsts.PID.ToString();
                baseData.ProductName = AppConsts.ShortProductName;
                baseData.AppVersion = AppConsts.AppVer;
                string appDataPath = CommonFunction.CommonAppDataFolder(AppConsts.Brand + "\\" + AppConsts.ShortProductName);
                // Uses the brand\product folder under the common application data folder only if
                // it already exists, and otherwise the TMP environment variable. If TMP is unset
                // the path is null, so InitSparrow's Path.Combine throws and collection is turned
                // off.
                baseData.AppDataDir = Directory.Exists(appDataPath) ? appDataPath : Environment.GetEnvironmentVariable("TMP");
                baseData.OSVersion = Environment.OSVersion.Version;
                baseData.Is64BitOperatingSystem = Environment.Is64BitOperatingSystem;
                baseData.IPAddress = CommonFunction.GetLocalIP();
                baseData.MacAddress = CommonFunction.GetMacAddress();
                System.Drawing.Rectangle rect = Screen.PrimaryScreen.Bounds;
                // Width*height of the primary screen, for example 1920*1080.
                baseData.ScreenResolution = string.Format("{0}*{1}", rect.Width, rect.Height);                
                // The three-letter Windows language name, for example ENU for English (United
                // States).
                baseData.SystemLanguage = System.Globalization.CultureInfo.CurrentCulture.ThreeLetterWindowsLanguageName;
                baseData.SystemTimeZone = CommonFunction.GetTimeZone();
                baseData.BrandName = AppConsts.Brand;
                baseData.AppLanguage = AppConsts.Language3;
                baseData.IsRegisted = false;
                baseData.ProductType = "Ultimate";
                // InstallTime is the moment Init runs; it is not read from disk.
                baseData.InstallTime = DateTime.Now;

                // data_init runs on this thread, so it has returned before the base info or any
                // event is sent.
                Init(baseData);
                // Returns at once, because the base info is sent from a new thread.
                UserBaseInfoCollect(baseData);
            }
            catch { }
        }

        private void UserBaseInfoCollect(BaseDataInfo baseData)
        {
            CollectBaseDataBySparrow(baseData);
        }

        /// <summary>
        /// Runs whatever collectMethod is, and the thread catches every exception, so a failed
        /// native call is dropped without notice. The order on the thread is fixed: base info, then
        /// the kv extension, then the start event.
        /// </summary>
        private static void CollectBaseDataBySparrow(BaseDataInfo baseData)
        {            
            new Thread(() => {
                try
                {
                    // trackid is null for an unmatched brand. tz below counts seconds since the
                    // Unix epoch: an InstallTime 900000000 ticks past the constant (90 seconds)
                    // gives 90.
                    string trackid = baseData.TrackId;
                    // Seconds since the Unix epoch. The constant is the epoch in DateTime ticks.
                    int tz = (int)((baseData.InstallTime.ToUniversalTime().Ticks - 621355968000000000) / TimeSpan.TicksPerSecond);
                    // int.TryParse always writes its out argument, either the parsed value or 0 on
                    // failure. The AppConsts.PID default therefore survives only through
                    // ProductId, which Init sets from it.
                    int pid = AppConsts.PID;
                    int.TryParse(baseData.ProductId, out pid);
                    // os_ver holds only the major and minor version, for example 10.0; psource and
                    // uid are sent empty.
                    SparrowApi.data_base_info(
                        trackid,
                        pid,
                        baseData.AppVersion,
                        baseData.SystemTimeZone,
                        baseData.IPAddress,
                        baseData.AppLanguage,
                        "Windows",
                        baseData.OSVersion.ToString(2),
                        baseData.Is64BitOperatingSystem ? 64 : 32,
                        baseData.SystemLanguage,
                        tz,
                        string.Empty,
                        string.Empty);

                    // Init sets IsRegisted to false, so kv is sent as Trial.
                    SparrowApi.data_base_ext("kv", baseData.IsRegisted ? "Buy" : "Trial");

                    SparrowApi.data_event("default", "start", AppConsts.ProductName, 0);
                }
                catch (Exception) { }
            }).Start();
        }        
        private void Init(BaseDataInfo baseData)
        {
            InitSparrow(baseData);
        }

        /// <summary>
        /// Creates the DataTrack folder if needed and passes it to data_init. An exception here,
        /// such as one from a null AppDataDir, also turns collection off.
        /// </summary>
        private void InitSparrow(BaseDataInfo baseData)
        {
            try
            {
                string saveLocation = Path.Combine(baseData.AppDataDir, "DataTrack");// 数据文件存储位置                    
                if (!Directory.Exists(saveLocation))
                {
                    Directory.CreateDirectory(saveLocation);
                }
                SparrowResult res = SparrowApi.data_init(saveLocation, baseData.BrandName);
                // Any result other than Success or ReInit (already initialised) turns collection off.
                initResult = res == SparrowResult.Success;
                if (!initResult && res != SparrowResult.ReInit) collectMethod = UserDataCollectMethod.udctNone;
            }
            catch (Exception) { collectMethod = UserDataCollectMethod.udctNone; }
        }

        /// <summary>
        /// Returns before the thread runs. On that thread the exit and quit events are sent and
        /// then data_stop is called, in that order.
        /// </summary>
        public void Stop()
        {
            try
            {
                StopSparrow();
            }
            catch { }
        }

        private static void StopSparrow()
        {
            // Like the start thread, this runs whatever collectMethod is, and each exception is
            // caught inside the thread.
            new Thread(() =>
            {
                try
                {
                    SparrowApi.data_event("default", "exit", AppConsts.ProductName, 0);
                    SparrowApi.data_event(UserDataCategory.User_State.ToString(), "Quit", "", 0);
                    SparrowApi.data_stop();
                }
                catch (Exception) { }
            }).Start();
        }

        /// <summary>
        /// 是否采用sparrow方式收集数据
        /// </summary>
        private bool SparrowCollect { get { return collectMethod == UserDataCollectMethod.udctSparrow || collectMethod == UserDataCollectMethod.udctAll; } }

        /// <summary>
        /// AppPhotoItem calls this for its recommend-button clicks; it forwards the values
        /// unchanged to SparrowCollectUserExpDataEx.
        /// </summary>
        public void CollectUserExpData(string type, string action, string label = "", int value = 0)
        {
            SparrowCollectUserExpDataEx(type, action, label, value);
        }

        /// <summary>
        /// Each event runs on its own new thread, so events may reach data_event in a different
        /// order from these calls. An exception inside the thread is dropped there.
        /// </summary>
        public void SparrowCollectUserExpDataEx(string type, string action, string label = "", int value = 0)
        {
            // The outer catch covers a failure to create or start the thread.
            try
            {
                // Checked once, when the event is queued; the thread itself does not check again.
                if (SparrowCollect)
                {
                    new Thread(() =>
                    {
                        try { SparrowApi.data_event(type, action, label, value); } catch (Exception) { }
                    }).Start();
                }
            }
            catch { }
        }

        /// <summary>
        /// Works like SparrowCollectUserExpDataEx but always sends value 0.
        /// </summary>
        public void SparrowCollectUserRegisterInfo(string type, string action, string label = "")
        {
            try
            {
                if (SparrowCollect)
                {
                    new Thread(() =>
                    {
                        try { SparrowApi.data_event(type, action, label, 0); } catch (Exception) { }
                    }).Start();
                }
            }
            catch { }
        }
    }

    /// <summary>
    /// Snapshot built by Init and read by InitSparrow and by the base-info thread. data_base_info
    /// receives only some of these fields.
    /// </summary>
    public class BaseDataInfo
    {
        public string TrackId { get; set; }
        public string AppDataDir { get; set; }
        public string ProductName { get; set; }

        public string ProductId { get; set; }

        public string AppVersion { get; set; }

        public string ClientId { get; set; }

        public Version OSVersion { get; set; }

        public bool Is64BitOperatingSystem { get; set; }

        public string IPAddress { get; set; }

        public string MacAddress { get; set; }

        public string ScreenResolution { get; set; }

        public string SystemLanguage { get; set; }

        public int SystemTimeZone { get; set; }

        public string BrandName { get; set; }

        public string AppLanguage { get; set; }

        public bool IsRegisted { get; set; }

        public DateTime InstallTime { get; set; }

        public string ProductType { get; set; }
    }
}
