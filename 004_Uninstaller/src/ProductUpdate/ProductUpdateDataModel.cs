/*
 * Defines the JSON shapes exchanged with a product update service, plus a set of numeric message
 * codes. The request types are filled through their constructors and turned into JSON by ToString,
 * with every non-ASCII character escaped. The result types parse a reply envelope of errcode,
 * errmsg and an optional result object, and keep each value as a string. When a result carries a
 * path, assigning CgfPath reads that local file if it exists and deserializes it into
 * UpgradeContent, so parsing a reply can also read from disk.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;

namespace ProductUpdate
{
    /// <summary>
    /// Integer codes 2024 to 2030, one per update event; each value is distinct, so a receiver can
    /// switch on them.
    /// </summary>
    public class UpdateDataConst
    {
        public const int CM_CheckUpdateComplete = 2024;
        public const int CM_DownloadUpdateProgress = 2025;
        public const int CM_DownloadUpdateComplete = 2026;
        public const int CM_StartDownloadUpdate = 2027;
        public const int CM_CancelUpdate = 2028;
        public const int CM_RunProductUpdateSuccess = 2029;
        public const int CM_InstallSuccess = 2030;
    }

    [System.Reflection.Obfuscation]
    public class CheckUpgradeArgs
    {
        public string pid;
        public string version;
        public string brand;
        public string name;
        public string wsid;
        public string platform;
        public string email;
        public CheckUpgradeArgs(string pid, string version, string brand, string name, string wsid, string platform, string email)
        {
            this.pid = pid;
            this.version = version;
            this.brand = brand;
            this.name = name;
            this.wsid = wsid;
            this.platform = platform;
            this.email = email;
        }
        public override string ToString()
        {

            return JsonConvert.SerializeObject(this,new JsonSerializerSettings(){
                StringEscapeHandling = StringEscapeHandling.EscapeNonAscii
            });
        }
    }
    [System.Reflection.Obfuscation]
    public class CheckUpgradeResults
    {
        public string errcode;
        public string errmsg;
        public string needupgrade;
        public string forceupgrade;
        public string upgradeVersion;
        public string packageSize;
        public string path;
        public UpgradeContent updateContent;
        /// <summary>
        /// Builds a result directly: errcode, errmsg and updateContent stay null, and path is
        /// stored without loading any file.
        /// </summary>
        public CheckUpgradeResults(string needupgrade, string forceupgrade, string upgradeVersion, string packageSize, string path)
        {
            this.needupgrade = needupgrade;
            this.forceupgrade = forceupgrade;
            this.upgradeVersion = upgradeVersion;
            this.packageSize = packageSize;
            this.path = path;
        }

        /// <summary>
        /// Expects {"errcode":..,"errmsg":..,"result":{..}}; JObject.Parse throws on text that is
        /// not a JSON object, and a missing errcode or errmsg key makes the indexer return null, so
        /// ToString throws.
        /// </summary>
        public CheckUpgradeResults(string jsonContent)
        {
            JObject jAll = JObject.Parse(jsonContent);
            if (jAll != null)
            {
                this.errcode = jAll["errcode"].ToString();
                this.errmsg = jAll["errmsg"].ToString();
                // A result that is absent or not an object, such as null or an array, leaves the
                // five upgrade fields null without an error.
                JObject jResult = jAll["result"] as JObject;
                if (jResult != null)
                {
                    // Each token is kept as its .NET text, so a JSON true arrives as "True"; a
                    // missing key here throws.
                    this.needupgrade = jResult["needupgrade"].ToString();
                    this.forceupgrade = jResult["forceupgrade"].ToString();
                    this.upgradeVersion = jResult["upgradeVersion"].ToString();
                    this.packageSize = jResult["packageSize"].ToString();
                    // Only path is optional, and assigning it through CgfPath rather than the
                    // field is what triggers the file load.
                    if (jResult["path"] != null)
                        this.CgfPath = jResult["path"].ToString();
                }
            }
        }
        /// <summary>
        /// The setter stores the path first, so it is kept even if the read or deserialization then
        /// throws; such errors are not caught and escape the constructor. A nonexistent file leaves
        /// updateContent as it was.
        /// </summary>
        public string CgfPath
        {
            set
            {
                this.path = value;
                if (File.Exists(value))
                {
                    string strContent = File.ReadAllText(value);
                    this.updateContent = JsonConvert.DeserializeObject<UpgradeContent>(strContent);
                }
            }
            get
            {
                return this.path;
            }
        }
        public override string ToString()
        {
            // Newtonsoft also writes public properties, so the JSON carries the path twice, as
            // path and as CgfPath.
            return JsonConvert.SerializeObject(this, new JsonSerializerSettings()
            {
                StringEscapeHandling = StringEscapeHandling.EscapeNonAscii
            }); 
        }

    }
    [System.Reflection.Obfuscation]
    public class UpgradeContent
    {
        public string brand;
        public string client_sign;
        public string email;
        public string full_md5;
        public string full_size;
        public string full_url;
        public string ig_force_limit;
        public string is_force;
        public string ok_path;
        public string old_md5;
        public string old_path;
        public string old_version;
        public string patch_md5;
        public string patch_size;
        public string patch_url;
        public string pid;
        public string remind_freq;
        public string skipped;
        public string version;
        public string whats_new_content;
        public string whats_new_title;
        public string wsid;
    }

    [System.Reflection.Obfuscation]
    public class DownloadPackageArgs
    {
        public string pid;
        public string version;
        public string path;
        public DownloadPackageArgs(string pid, string version, string path)
        {
            this.pid = pid;
            this.version = version;
            this.path = path;
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, new JsonSerializerSettings()
            {
                StringEscapeHandling = StringEscapeHandling.EscapeNonAscii
            }); 
        }
    }

    /// <summary>
    /// Uses the same reply envelope as CheckUpgradeResults, but the result holds version,
    /// downloaded and path.
    /// </summary>
    [System.Reflection.Obfuscation]
    public class DownloadPackageResult
    {
        public string errcode;
        public string errmsg;
        public string version;
        public string downloaded;
        public string path;
        public UpgradeContent updateContent;

        public DownloadPackageResult(string jsonContent)
        {
            JObject jAll = JObject.Parse(jsonContent);
            if (jAll != null)
            {
                this.errcode = jAll["errcode"].ToString();
                this.errmsg = jAll["errmsg"].ToString();
                JObject jResult = jAll["result"] as JObject;
                if (jResult != null)
                {
                    this.version = jResult["version"].ToString();
                    this.downloaded = jResult["downloaded"].ToString();
                    // Unlike the check reply, path is read without a null test, so a result object
                    // without it throws here.
                    this.CgfPath = jResult["path"].ToString();
                }
            }
        }
        public string CgfPath
        {
            set
            {
                // Any failure while reading or deserializing the file is swallowed, which leaves
                // path set and updateContent unchanged.
                try
                {
                    this.path = value;
                    if (File.Exists(value))
                    {
                        string strContent = File.ReadAllText(value);
                        this.updateContent = JsonConvert.DeserializeObject<UpgradeContent>(strContent);
                    }
                }
                catch (Exception)
                {
                }
            }
            get
            {
                return this.path;
            }
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, new JsonSerializerSettings()
            {
                StringEscapeHandling = StringEscapeHandling.EscapeNonAscii
            }); 
        }
    }
}
