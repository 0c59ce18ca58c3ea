/*
 * Downloads the uninstaller's remote JSON configuration once, at construction, and turns it into
 * three lists: survey questions, recommended apps, and apps grouped by category. Every banner and
 * icon URL found is queued on a ResourceDownloader. QueryImageFile later maps a URL to its
 * downloaded file once that task has finished. ConfigIsOK reports whether download and parsing ran
 * to the end; any exception sets it false, and lists filled before the failure keep their items.
 * Category names come from kindDict, which the constructor fills from the language resources
 * before parsing.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PublicUtils;
using WUL.Localization;

namespace Uninstaller
{
    public class RemoteConfigs
    {
        #region VARY

        /// <summary>
        /// Canonical button types. DecodeConfigs maps a config button_type that matches one of
        /// these, ignoring case, to this exact spelling.
        /// </summary>
        public const String Value_upgrade = "upgrade";
        public const String Value_coupon = "coupon";
        public const String Value_Feedback = "feedback";
        public const String Value_Submit = "submit";

        public const String Path_Enter = "uninstall_action";
        public const String Path_UpgradeCancel = "upgrade_cancel";
        public const String Path_UpgradeFail = "upgrade_failure";




        /// <summary>
        /// Raw JSON text of the download; DecodeConfigs parses only this field.
        /// </summary>
        private String remoteConfigContent;

        /// <summary>
        /// JSON property names read by DecodeConfigs.
        /// </summary>
        readonly String key_pid = "pid";
        readonly String key_problem_type = "problem_type";
        readonly String key_list = "list";
        readonly String key_recommended = "recommended";
        readonly String key_apps = "apps";
        readonly String key_value = "value";
        readonly String key_title = "title";
        readonly String key_banner_title = "banner_title";
        readonly String key_banner_url = "banner_url";
        readonly String key_button_name = "button_name";
        readonly String key_type = "type";
        readonly String key_name = "name";
        readonly String key_desc = "desc";
        readonly String key_icon = "icon";
        readonly String key_url = "url";
        readonly String key_key = "key";
        readonly String key_extend = "extend";
        readonly String key_buttonType = "button_type";
        readonly String key_placeHolder = "placeholder";


        /// <summary>
        /// Receives one task per banner or icon URL. Its FinishedTask dictionary, keyed by URL,
        /// backs QueryImageFile.
        /// </summary>
        ResourceDownloader downloader = new ResourceDownloader();

        /// <summary>
        /// Maps a category key from the config's apps array to a localized display name; unknown
        /// keys get an empty name.
        /// </summary>
        Dictionary<String, String> kindDict = new Dictionary<string, string>();
        #endregion

        #region Property


        public List<QuestionItem> QuestionList = new List<QuestionItem>();
        public List<AppItem> RecommendList = new List<AppItem>();
        public List<AppKindItem> AppKindList = new List<AppKindItem>();
        #endregion

        #region CTOR
        /// <summary>
        /// Assumes configUrl has no query string of its own, because ?a= is appended directly.
        /// </summary>
        public RemoteConfigs(String configUrl)
        {
            InitProductLanguages();

            WebClientEx wce = new WebClientEx();
            try
            {
                Random ran = new Random();

                // The appended random number makes each request URL different from the last.
                remoteConfigContent = wce.DownloadString(configUrl+"?a="+ran.Next());
                // Start is called here, before DecodeConfigs queues any image tasks.
                downloader.Start();
                this.ConfigIsOK = DecodeConfigs();
            }
            catch
            {
                // Network errors, malformed JSON, missing keys and non-numeric ids all end up
                // here.
                this.ConfigIsOK = false;
            }
            // Reached on both paths, because the catch swallows every exception.
            wce.Dispose();

        }
        #endregion

        #region Property
        /// <summary>
        /// Product id from the config's top-level pid. It stays 0 if decoding fails before that
        /// point.
        /// </summary>
        public int PID { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// The extension is the text after the last dot of the file name, without a query, e.g.
        /// ".../icon.png?v=2" gives "png"; a name without a dot keeps ".png". Path.ChangeExtension
        /// adds the dot, so "a1b2c3d4.tmp" becomes "a1b2c3d4.png". GetRandomFileName creates no file.
        /// </summary>
        private void AddDownloadTask(string url)
        {
            var split = Path.GetFileName(url.Split('?', '#')[0]).Split('.');
            var ext = ".png";
            if (split.Length > 1)
            { ext = split[split.Length - 1]; }

            // Each call draws a new random temp name, so two calls with the same URL get two
            // different save paths.
            downloader.AddTask(new DownloadTask() { URL = url, SaveFile = Path.ChangeExtension(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), ext) });
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so this must run only once per instance; the
        /// constructor calls it.
        /// </summary>
        private void InitProductLanguages()
        {
            // Key "0" is the all-apps category.
            kindDict.Add("0", ML.GetText("INF_UNINS_All_App"));
            kindDict.Add("digital_creativity", ML.GetText("INF_UNINS_Creativity"));
            kindDict.Add("office_efficiency", ML.GetText("INF_UNINS_Productivity"));
            kindDict.Add("utilities", ML.GetText("INF_UNINS_Utility"));
        }

        /// <summary>
        /// RemoteConfigs解析
        /// </summary>
        private bool DecodeConfigs()
        {
            // Top-level values come back as JSON tokens. Each section is reached by turning its
            // token back into text and parsing it again.
            Dictionary<String, Object> obj = JsonConvert.DeserializeObject<Dictionary<string, Object>>(remoteConfigContent);

            // Int32.Parse throws on a missing or non-integer pid. That stops decoding and leaves
            // ConfigIsOK false.
            this.PID = Int32.Parse(obj[key_pid].ToString());

            var problems = JsonConvert.DeserializeObject(obj[key_problem_type].ToString());

            var problemObj = (JObject)problems;

            // problem_type must be an object with a list array. Each entry needs value, type,
            // title, banner_url, banner_title and extend; a missing key gives a null lookup,
            // ToString throws, and decoding stops.
            var questions = (JArray)problemObj[key_list];
            foreach (var question in questions)
            {
                // extend is itself JSON text. If it does not parse, jObj stays null and the button
                // type and placeholder stay empty.
                var extend = question[key_extend].ToString();
                JObject jObj = null;
                try
                {
                    jObj = JObject.Parse(extend);
                }
                catch
                {

                }
                var buttonTypeValue = "";
                var placeHolderValue = "";
                if (jObj != null)
                {
                    if (jObj.Property(key_buttonType) != null)
                    {
                        buttonTypeValue = jObj[key_buttonType].ToString().Trim();
                    }
                    if (jObj.Property(key_placeHolder) != null)
                    {
                        placeHolderValue = jObj[key_placeHolder].ToString().Trim();
                    }
                    // These four checks map a case variant to its canonical constant: " Upgrade "
                    // is trimmed and then becomes upgrade. Any other value is kept as trimmed.
                    if (buttonTypeValue.ToLower() == Value_upgrade.ToLower())
                    {
                        buttonTypeValue = Value_upgrade;
                    }
                    if (buttonTypeValue.ToLower() == Value_coupon.ToLower())
                    {
                        buttonTypeValue = Value_coupon;
                    }
                    if (buttonTypeValue.ToLower() == Value_Feedback.ToLower())
                    {
                        buttonTypeValue = Value_Feedback;
                    }
                    if (buttonTypeValue.ToLower() == Value_Submit.ToLower())
                    {
                        buttonTypeValue = Value_Submit;
                    }
                }
                // ButtonName is filled only when the text button_name occurs somewhere in the
                // question's JSON; otherwise it is empty.
                this.QuestionList.Add(new QuestionItem()
                {
                    Value = Int32.Parse(question[key_value].ToString()),
                    Type = question[key_type].ToString(),
                    Title = question[key_title].ToString(),
                    BannerUrl = question[key_banner_url].ToString(),
                    BannerTitle = question[key_banner_title].ToString(),
                    ButtonName = question.ToString().Contains(key_button_name) ? question[key_button_name].ToString() : "",
                    ButtonType = buttonTypeValue,
                    TextHint = placeHolderValue
                });

                // Every banner URL is queued, so QueryImageFile can later find a local copy.
                AddDownloadTask(question[key_banner_url].ToString());
            }

            // recommended must be an object with a list array. Each entry needs pid, name, desc,
            // icon and url.
            var recommended = JsonConvert.DeserializeObject(obj[key_recommended].ToString());

            var recommendedObj = (JObject)recommended;
            {
                var recommend = (JArray)recommendedObj["list"];
                foreach (var r in recommend)
                {
                    this.RecommendList.Add(new AppItem()
                    {
                        Pid = Int32.Parse(r[key_pid].ToString()),
                        Name = r[key_name].ToString(),
                        Description = r[key_desc].ToString(),
                        IconUrl = r[key_icon].ToString(),
                        Url = r[key_url].ToString(),
                    });
                    AddDownloadTask(r[key_icon].ToString());
                }
            }

            // apps must be an array of categories. Each has a key and a list of app entries shaped
            // like the recommended ones.
            var apps = JsonConvert.DeserializeObject(obj[key_apps].ToString());

            JArray arr = (JArray)apps;

            foreach (var a in arr)
            {
                var name = kindDict.ContainsKey(a[key_key].ToString()) ? kindDict[a[key_key].ToString()] : "";
                // AppKindItem is a struct, but AppList is a reference. Items added below are
                // therefore visible in the copy that AppKindList.Add stores.
                var kind = new AppKindItem(a[key_key].ToString(), name);
                var appList = (JArray)a[key_list];

                foreach (var p in appList)
                {
                    kind.AppList.Add(new AppItem()
                    {
                        Pid = Int32.Parse(p[key_pid].ToString()),
                        Name = p[key_name].ToString(),
                        Description = p[key_desc].ToString(),
                        IconUrl = p[key_icon].ToString(),
                        Url = p[key_url].ToString(),
                    });
                    AddDownloadTask(p[key_icon].ToString());
                }
                this.AppKindList.Add(kind);
            }

            // Reached only when every section parsed. Any exception goes up to the constructor's
            // catch.
            return true;
        }
        /// <summary>
        /// Returns the saved file path for a URL whose download task has finished, or an empty
        /// string otherwise. Callers can pass the result straight to File.Exists, which is false
        /// for an empty string.
        /// </summary>
        public string QueryImageFile(string url)
        {
            if (downloader.FinishedTask.ContainsKey(url))
            {
                return downloader.FinishedTask[url];
            }
            else
            {
                return string.Empty;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set only by the constructor: true when both the download and DecodeConfigs completed.
        /// </summary>
        public bool ConfigIsOK { get; set; }

        #endregion


    }
}
