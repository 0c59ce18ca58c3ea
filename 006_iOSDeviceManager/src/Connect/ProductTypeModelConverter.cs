/*
 * Turns Apple product-type strings into display model names and default CPU details; these strings
 * are letters followed by "major,minor", such as "iPhone9,3". ModelFromProductType splits the
 * string at its first digit and asks a built-in switch table for a marketing suffix. When that
 * yields nothing, it looks the prefix up in a property-list file. CPUInfoFromProductType maps
 * family and version to a processor key in CPUDefaultDictionary and falls back to the same file's
 * RecoveryHardwareList. DownloadiOSNameMap keeps that file in place, and the static flag
 * appleiOSNameDownloaded, shared by all callers, limits it to one download attempt while the class
 * is loaded.
 */
namespace iOSDeviceManager.Connect
{
    using ComHelper;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using DataType = ComHelper.DataType;

    /// <summary>
    /// Value holder for one processor's name, frequency text and core count. A default instance has
    /// null strings and zero cores, and the lookups below treat that as "nothing found" by testing
    /// Processor for null or empty.
    /// </summary>
    internal struct CPUInfo
    {
        public CPUInfo(string processor, string frequency, int cores)
        {
            this.Processor = processor;
            this.ProcessorFrequency = frequency;
            this.ProcessorCores = cores;
        }
        /// <summary>
        /// CPU 型号
        /// </summary>
        public string Processor;
        /// <summary>
        /// CPU的核心数
        /// </summary>
        public int ProcessorCores;
        /// <summary>
        /// CPU频率
        /// </summary>
        public string ProcessorFrequency;
    }
    public static class ProductTypeModelConverter
    {
        /// <summary>
        /// Shared by every lookup in this class. DownloadiOSNameMap sets it to true after its first
        /// attempt whether or not the download succeeded, so later calls skip the network and rely
        /// on whatever file is already on disk.
        /// </summary>
        static bool appleiOSNameDownloaded = false;
        public static string ModelFromProductType(ComHelper.AsyncTaskHelper.IAsyncTask task, string productType)
        {
            return ModelFromProductType(productType);
        }
        /// <summary>
        /// 根据ProductType获取Model
        /// </summary>
        /// <param name="productType"></param>
        /// <returns></returns>
        public static string ModelFromProductType(string productType)
        {
            string simpleModel;
            // Only the full model name is returned; the shorter simpleModel computed alongside it
            // is discarded.
            return ModelFromProductType(productType, out simpleModel);
        }
        /// <summary>
        /// 根据ProductType获取Model
        /// </summary>
        /// <param name="productType"></param>
        /// <param name="simpleModel"></param>
        /// <returns></returns>
        public static string ModelFromProductType(string productType, out string simpleModel)
        {
            // Assigned first so the out value is defined on every return path; it stays empty for
            // null, empty or digit-free input.
            simpleModel = string.Empty;
            // Null or empty input comes back as it was, so null stays null.
            if (string.IsNullOrEmpty(productType))
            {
                return productType;
            }
            // Searches for the first digit, which ends the family prefix. The final character is
            // never examined, so the digit must appear before it: "iPhone9", with its digit only
            // at the end, comes back unchanged with an empty simpleModel.
            for (int i = 0; i < productType.Length - 1; i++)
            {
                if (char.IsNumber(productType[i]))
                {
                    // For "iPhone9,3" the first digit is at index 6, giving product "iPhone" and
                    // versions ["9", "3"].
                    string product = productType.Substring(0, i);
                    string specific = string.Empty;
                    string[] versions = productType.Substring(i).Split(',');
                    int major = 0;
                    int minor = 0;
                    string productFormat = "{0} {1}";
                    // Major and minor are read only when a comma-separated pair exists. "iPad10"
                    // yields one part and keeps both at 0, and a part that fails to parse also
                    // stays 0.
                    if (versions.Length >= 2)
                    {
                        int.TryParse(versions[0], out major);
                        int.TryParse(versions[1], out minor);
                    }
                    // The built-in table may rename product (AppleTV becomes "Apple TV"), swap
                    // productFormat so the suffix comes first, and set a shorter simpleModel. For
                    // "iPhone9,3" it returns "7"; for "iPad3,1" it returns "New" with format "{1}
                    // {0}".
                    specific = ModelFromProductType(ref product, major, minor, ref productFormat, ref simpleModel);

                    // A non-empty suffix ends the lookup here. Traces: "iPhone9,3" gives "iPhone
                    // 7" for both results; "iPhone8,4" gives "iPhone SE" with simpleModel "iPhone
                    // 5s"; "iPad3,1" gives "New iPad".
                    if (!string.IsNullOrEmpty(specific))
                    {
                        // 兼容处理
                        if (string.IsNullOrEmpty(simpleModel))
                            simpleModel = string.Format(productFormat, product, specific);
                        else
                            simpleModel = string.Format(productFormat, product, simpleModel);
                        return string.Format(productFormat, product, specific);
                    }

                    // The built-in table's renamed prefix ("Apple TV") is for its own result only;
                    // the map is keyed by the prefix as it stands in the product type.
                    product = productType.Substring(0, i);
                    try
                    {
                        // Tries the download only while no attempt has been made yet in this
                        // process; DownloadiOSNameMap checks the same flag again.
                        if (!appleiOSNameDownloaded)
                        {
                            string appleiOSNameSavePath = BaseConfig.AppleiOSTypeFileSavePath;
                            Loger.WriteLine("Download apple name file path is: " + appleiOSNameSavePath, LogerLevel.Debug);
                            // The outcome is only logged. The lookup below uses whatever file
                            // exists at the save path, possibly one left by an earlier run or
                            // copied from the old path.
                            if (DownloadiOSNameMap(appleiOSNameSavePath))
                            {
                                Loger.WriteLine("Download apple name file success ", LogerLevel.Debug);
                            }
                            else
                            {
                                Loger.WriteLine("Download apple name file failed ", LogerLevel.Error);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures here are logged and swallowed, so a name lookup does not fail
                        // because of the network or file copying.
                        Loger.WriteLine("Download apple name file failed ", ex);
                    }
                    // Starts empty; any value still empty after the file lookup counts as no
                    // match.
                    string modelName = string.Empty;
                    try
                    {
                        // Without the file the result falls straight back to the bare prefix.
                        if (File.Exists(BaseConfig.AppleiOSTypeFileSavePath))
                        {
                            DataType.NSDictionary dic = DataType.NSDictionary.FromFile(BaseConfig.AppleiOSTypeFileSavePath);
                            // Keys are tried from most to least specific. For "iPad13,4" they are
                            // "iPad/iPad13,4", then "iPad/iPad13" built from major, then
                            // "iPad/iPad". A missing or empty entry moves on to the next key, and
                            // any read or parse error is ignored by the empty catch below.
                            modelName = dic.TryGetValue(string.Format("{0}/{1}", product, productType), string.Empty);
                            if (string.IsNullOrEmpty(modelName))
                            {
                                modelName = dic.TryGetValue(string.Format("{0}/{1}{2}", product, product, major), string.Empty);
                                if (string.IsNullOrEmpty(modelName))
                                    modelName = dic.TryGetValue(string.Format("{0}/{1}", product, product), string.Empty);
                            }
                        }
                    }
                    catch { }
                    // With no match, the bare prefix (for example "iPad") becomes the result.
                    if (string.IsNullOrEmpty(modelName))
                    {
                        modelName = product;
                    }
                    // On this path the short and full names are the same string.
                    simpleModel = modelName;
                    return modelName;
                }
            }
            // Reached when no digit precedes the last character; the input is returned unchanged
            // and simpleModel stays empty.
            return productType;
        }

        /// <summary>
        /// 获取CPU
        /// </summary>
        /// <param name="sign"></param>
        /// <param name="productType"></param>
        /// <returns></returns>
        private static CPUInfo GetCPUInfoFromProductType(string sign, string productType)
        {
            // This default instance, with a null Processor, is returned when sign is absent, the
            // version cannot be parsed, or anything throws.
            CPUInfo info = new CPUInfo();
            try
            {
                // sign must be lower case, since it is matched against the lowered product type. A
                // null productType throws here, and the catch turns that into a logged error and
                // an empty result.
                int index = productType.ToLower().IndexOf(sign);
                if (index < 0)
                    return info;
                if (string.IsNullOrEmpty(sign) || string.IsNullOrEmpty(productType))
                    return info;
                // The version text is taken from just past sign's length, which assumes the match
                // sits at the start. For "iPhone10,3" with sign "iphone" this gives "10,3".
                string verString = productType.Substring(sign.Length);
                if(!string.IsNullOrEmpty(verString))
                {
                    // The comma becomes a dot so "10,3" parses as Version 10.3. Version needs at
                    // least two components, so "iPhone10" with no minor throws on the next line
                    // and yields an empty result.
                    verString = verString.Replace(',', '.');
                    info = GetCPUInfo(sign, new Version(verString));
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("GetProductTypeVersion failed: " + productType, ex);
            }
            return info;
        }

        /// <summary>
        /// 根据设备类型和版本获取Processor
        /// </summary>
        /// <param name="sign"></param>
        /// <param name="ver"></param>
        /// <returns></returns>
        private static CPUInfo GetCPUInfo(string sign, Version ver)
        {
            // Maps a device family and version to a processor key, then reads that key's default
            // CPU details. A key missing from CPUDefaultDictionary leaves the default, empty
            // result, which sends CPUInfoFromProductType on to the downloaded file.
            CPUInfo info = new CPUInfo();
            try
            {
                if (string.IsNullOrEmpty(sign) || ver == null)
                    return info;

                int intMajor = 0;
                int intMinor = 0;

                string processorKey = string.Empty;
                // iPhone rule: majors 10 and above map to "Apple A{major+1} Bionic", so iPhone14
                // gives A15 and iPhone15 gives A16. Major 9 gives A10 Fusion, and lower majors
                // give "Apple A{major+1}", so iPhone8 gives A9. Keys with no dictionary entry,
                // such as "Apple A4" from iPhone3 or "Apple A17 Bionic" from iPhone16, produce
                // nothing.
                if (string.Equals(sign, "iphone", StringComparison.InvariantCultureIgnoreCase))
                {
                    intMajor = ver.Major;
                    if (intMajor >= 10)
                    {
                        processorKey = string.Format("Apple A{0} Bionic", intMajor + 1);
                    }
                    else if (intMajor == 9)
                    {
                        processorKey = "Apple A10 Fusion";
                    }
                    else
                    {
                        processorKey = string.Format("Apple A{0}", intMajor + 1);
                    }
                }
                else if (string.Equals(sign, "ipad", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Majors 8, 9, 10 and 15 or above match none of the branches below and leave
                    // processorKey empty.
                    intMajor = ver.Major;
                    intMinor = ver.Minor;
                    // Majors 12 to 14 split on minor. Minor 2 or less gives "Apple A{major+1}
                    // Bionic", so iPad13,1 gives A14 Bionic. Minor 3 or more gives "Apple
                    // M{major-12}", so iPad13,4 gives M1 and iPad14,3 gives M2. iPad12,3 builds
                    // "Apple M0", which has no entry and so produces nothing.
                    if (intMajor >=12 && intMajor < 15)
                    {
                        if (intMinor <= 2)
                        {
                            processorKey = string.Format("Apple A{0} Bionic", intMajor + 1);
                        }
                        else if (intMinor >= 3)
                        {
                            processorKey = string.Format("Apple M{0}", intMajor - 12);
                        }
                    }
                    else if (intMajor == 11)
                    {
                        processorKey = "Apple A12 Bionic";
                    }
                    else if (intMajor == 7)
                    {
                        if (intMinor <= 4)
                            processorKey = "Apple A10X Fusion";
                        else
                            processorKey = "Apple A10 Fusion";
                    }
                    else if (intMajor == 6)
                    {
                        if (intMinor <= 8)
                            processorKey = "Apple A9X";
                        else
                            processorKey = "Apple A9";
                    }
                    else if (intMajor == 5)
                    {
                        if (intMinor <= 2)
                            processorKey = "Apple A8";
                        else
                            processorKey = "Apple A8X";
                    }
                    else if (intMajor == 4)
                    {
                        processorKey = "Apple A7";
                    }
                    else if (intMajor == 3)
                    {
                        if (intMinor >= 4)
                            processorKey = "Apple A6X";
                        else
                            processorKey = "Apple A5X";
                    }
                    else if (intMajor <= 2)
                    {
                        processorKey = "Apple A5";
                    }
                }
                else if (string.Equals(sign, "ipod", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Only majors 9 and 7 differ; every other iPod major, including 5, maps to
                    // Apple A5.
                    intMajor = ver.Major;
                    if (intMajor == 9)
                    {
                        processorKey = "Apple A10 Fusion";
                    }
                    else if (intMajor == 7)
                    {
                        processorKey = "Apple A8";
                    }
                    else if (intMajor == 5)
                    {
                        processorKey = "Apple A5";
                    }
                    else
                    {
                        processorKey = "Apple A5";
                    }
                }

                if (!string.IsNullOrEmpty(processorKey))
                {
                    // Dictionary.TryGetValue sets info to default(CPUInfo) when the key is
                    // missing, so a miss returns the empty result.
                    CPUDefaultDictionary.TryGetValue(processorKey, out info);
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("GetCPUInfo failed: ", ex);
            }
            return info;
        }

        /// <summary>
        /// 根据ProductType获取CPU信息
        /// </summary>
        /// <param name="productType"></param>
        /// <param name="cpuProcessor"></param>
        /// <param name="cpuProcessorCores"></param>
        /// <param name="cpuProcessorFrequency"></param>
        public static void CPUInfoFromProductType(string productType, out string cpuProcessor, out int cpuProcessorCores, out string cpuProcessorFrequency)
        {
            // The outs are set up front so they are assigned on every path, including the early
            // return from the file loop.
            cpuProcessor = "";
            cpuProcessorCores = 0;
            cpuProcessorFrequency = "";
            CPUInfo info = new CPUInfo();
            if(!string.IsNullOrEmpty(productType))
            {
                // Families are tried in this order, and each later one runs only when the previous
                // one produced no processor. Each sign is found with IndexOf on the lowered
                // string, so "iphone" does not match "iPad" strings and vice versa.
                info = GetCPUInfoFromProductType("iphone", productType);
                if (string.IsNullOrEmpty(info.Processor))
                {
                    info = GetCPUInfoFromProductType("ipad", productType);
                }
                if (string.IsNullOrEmpty(info.Processor))
                {
                    info = GetCPUInfoFromProductType("ipod", productType);
                }
                // The downloaded file is consulted only when none of the built-in rules found a
                // dictionary entry.
                if (string.IsNullOrEmpty(info.Processor))
                {
                    string appleiOSNamePath = string.Empty;
                    try
                    {
                        string appleiOSNameSavePath = BaseConfig.AppleiOSTypeFileSavePath;
                        Loger.WriteLine("Download apple name file path is: " + appleiOSNameSavePath, LogerLevel.Debug);
                        // Once an attempt has been made, this returns true at its start without
                        // checking the disk; a missing or unreadable file then ends in the catch
                        // below.
                        if(DownloadiOSNameMap(appleiOSNameSavePath))
                        {
                            Loger.WriteLine("Download apple name file success ", LogerLevel.Debug);
                            Loger.WriteLine("Load product plist is:" + BaseConfig.AppleiOSTypeFileSavePath, LogerLevel.Debug);
                            // The file is read as an XML property list. Its RecoveryHardwareList
                            // array holds one dictionary per product type, carrying the CPU
                            // fields.
                            DataType.NSDictionary dic = DataType.NSDictionary.FromFile(BaseConfig.AppleiOSTypeFileSavePath, DataType.NSPropertyListFormat.Xml);
                            DataType.NSArray array = dic.TryGetArray("RecoveryHardwareList", null);
                            if (array != null)
                            {
                                //通过ProductType
                                foreach (DataType.NSDictionary item in array)
                                {
                                    string type = item.TryGetString("ProductType");
                                    // Case-insensitive match on the whole product type; the first
                                    // matching entry wins.
                                    if(string.Equals(type, productType, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        //Processor、ProcessorFrequency、ProcessorCores
                                        cpuProcessor = item.TryGetString("Processor");
                                        cpuProcessorFrequency = item.TryGetString("ProcessorFrequency");
                                        cpuProcessorCores = item.TryGetValue("ProcessorCores", 0);
                                        // Returning here matters: the assignments at the end would
                                        // otherwise overwrite these values with the empty info.
                                        return;
                                    }
                                }
                            }
                        }
                        else
                        {
                            Loger.WriteLine("Download apple name file for get CPU info failed, ", LogerLevel.Error);
                        }
                    }
                    catch (Exception ex)
                    {
                        Loger.WriteLine("Download apple name file failed " + ex.Message, LogerLevel.Error);
                    }
                }
            }
            // Reached when a built-in rule matched or the file gave no match. An empty info sets
            // the processor and frequency to null rather than the initial empty strings, and cores
            // to 0.
            cpuProcessor = info.Processor;
            cpuProcessorCores = info.ProcessorCores;
            cpuProcessorFrequency = info.ProcessorFrequency;
        }
        /// <summary>
        /// 更新apple产品名称对应文件，只下载一次
        /// </summary>
        /// <param name="appleiOSNamePath"></param>
        private static bool DownloadiOSNameMap(string appleiOSNamePath)
        {
            // After the first attempt every call returns true here, without a download or a check
            // of the file.
            if (appleiOSNameDownloaded)
                return true;
            Loger.WriteLine("start update apple name file", LogerLevel.Debug);
            // FileInfo caches its state on first use, so oldFile.Exists keeps the answer from the
            // first check even after files are copied below.
            FileInfo oldFile = new FileInfo(BaseConfig.OldAppleiOSTypeFileSavePath);
            Loger.WriteLine("Old apple name path is: " + BaseConfig.OldAppleiOSTypeFileSavePath, LogerLevel.Debug);
            FileInfo newFile = new FileInfo(appleiOSNamePath);
            if (oldFile.Exists)
            {
                //如果新文件不存在，或老版本库文件较新，则复制一份
                if (!newFile.Exists || oldFile.LastWriteTime > newFile.LastWriteTime)
                {
                    Loger.WriteLine("copy old path apple name file to " + appleiOSNamePath, LogerLevel.Debug);
                    oldFile.CopyTo(appleiOSNamePath, true);
                }
            }
            if (!appleiOSNameDownloaded)
            {
                Loger.WriteLine("Start download apple name file", LogerLevel.Error);
                // The download goes to a separate "_tmp" path. It is copied over the save path
                // only when the helper reports success and the temporary file exists, so a failed
                // attempt leaves the current file in place.
                string tempFilePath = appleiOSNamePath + "_tmp";
                appleiOSNameDownloaded = HttpHelper.DownloadFile(BaseConfig.AppleiOSTypeFileDownloadUrl, tempFilePath);
                
                if (appleiOSNameDownloaded && File.Exists(tempFilePath))
                {
                    File.Copy(tempFilePath, appleiOSNamePath, true);
                }
                //本次下载不重试
            }
            // Set even when the download failed, so no later call in this process tries again.
            appleiOSNameDownloaded = true;
            Loger.WriteLine("end update apple name file", LogerLevel.Error);
            // Success means a file exists at the save path, whether just downloaded, copied from
            // the old path or left from before.
            if (File.Exists(appleiOSNamePath))
            {
                //如果安装目录中的文件不存在。则将刚获取下来的数据复制到安装目录中
                if (!oldFile.Exists)
                {
                    // Seeds the old path from the current file when the old path had no copy at
                    // the start.
                    File.Copy(appleiOSNamePath, oldFile.FullName, true);
                }
                return true;
            }
            // On the first call, false means no file exists at the save path after the attempt.
            return false;
        }

        /// <summary>
        /// Built-in table from product name and major/minor to a marketing suffix. An empty result
        /// means the caller falls back to the downloaded mapping file. It may change product,
        /// productFormat and simpleModel through ref.
        /// </summary>
        private static string ModelFromProductType(ref string product, int major, int minor, ref string productFormat, ref string simpleModel)
        {
            // Any product or version not listed leaves this empty, which sends the caller to the
            // downloaded file.
            string specific = string.Empty;
            // Matching is exact and case-sensitive, so a prefix such as "iphone" finds no case
            // here.
            switch (product)
            {
                case "iPhone":
                    // Only majors 1 to 9 are listed, so iPhone10 and later return empty and are
                    // named from the file. Major 1 with a minor other than 1 or 2 is also empty.
                    switch (major)
                    {
                        case 1:
                            switch (minor)
                            {
                                case 1:
                                    specific = "1G";
                                    break;
                                case 2:
                                    specific = "3G";
                                    break;
                            }
                            break;
                        case 2:
                            specific = "3GS";
                            break;
                        case 3:
                            switch (minor)
                            {
                                default:
                                    specific = "4";
                                    break;
                                case 1:
                                    specific = "4";
                                    break;
                                case 2:
                                    specific = "4 Verizon";
                                    break;
                                case 3:
                                    specific = "4 CDMA";
                                    break;
                            }
                            // Every iPhone3 variant gets simpleModel "4", so "iPhone3,2" yields
                            // the full name "iPhone 4 Verizon" and the short name "iPhone 4".
                            simpleModel = "4";
                            break;
                        case 4:
                            switch (minor)
                            {
                                default:
                                    specific = "4s";
                                    break;
                            }
                            break;
                        case 5:
                            switch (minor)
                            {
                                default:
                                    specific = "5";
                                    break;
                                case 1:
                                    specific = "5";
                                    break;
                                case 2:
                                    specific = "5";
                                    break;
                                case 3:
                                    specific = "5c (GSM)";
                                    // For "iPhone5,3" the full name is "iPhone 5c (GSM)" and the
                                    // short one "iPhone 5c".
                                    simpleModel = "5c";
                                    break;
                                case 4:
                                    specific = "5c";
                                    break;
                            }
                            break;
                        case 6:
                            switch (minor)
                            {
                                case 1:
                                    specific = "5s (GSM)";
                                    simpleModel = "5s";
                                    break;
                                case 2:
                                default:
                                    specific = "5s";
                                    break;
                            }
                            break;
                        case 7:
                            switch (minor)
                            {
                                case 1:
                                    specific = "6 Plus";
                                    break;
                                case 2:
                                    specific = "6";
                                    break;
                                default:
                                    specific = "6";
                                    break;
                            }
                            break;
                        case 8:
                            switch (minor)
                            {
                                case 1:
                                    specific = "6s";
                                    break;
                                case 2:
                                    specific = "6s Plus";
                                    break;
                                case 3:
                                case 4:
                                    specific = "SE";
                                    // For "iPhone8,4" the full name is "iPhone SE" while the short
                                    // name becomes "iPhone 5s".
                                    simpleModel = "5s";
                                    break;
                                default:
                                    specific = "6s";
                                    break;
                            }
                            break;
                        case 9:
                            switch (minor)
                            {
                                case 1:
                                case 3:
                                    specific = "7";
                                    break;
                                case 2:
                                case 4:
                                    specific = "7 Plus";
                                    break;
                                default:
                                    specific = "7";
                                    break;
                            }
                            break;
                    }
                    break;
                case "iPod":
                    // Every iPod major gets a suffix, so iPod types never reach the file.
                    // "iPod5,1" gives "iPod Touch 5G", major 7 gives "Touch 6", and majors 8 and 9
                    // give "Touch 7".
                    specific = string.Format("Touch {0}G", major);
                    switch (major)
                    {
                        case 7:
                            specific = "Touch 6";
                            break;
                        case 8:
                        case 9:
                            specific = "Touch 7";
                            break;
                    }
                    break;
                case "iPad":
                    // Major 1, majors 7 and above, and unlisted minors leave the suffix empty so
                    // the file names them.
                    switch (major)
                    {
                        case 1:
                            specific = string.Empty;
                            break;
                        case 2:
                            switch (minor)
                            {
                                case 1:
                                    specific = "2 (WiFi)";
                                    simpleModel = "2";
                                    break;
                                case 2:
                                    specific = "2 (GSM)";
                                    simpleModel = "2";
                                    break;
                                case 3:
                                    specific = "2 (CDMA)";
                                    simpleModel = "2";
                                    break;
                                case 5:
                                    specific = "mini";
                                    break;
                            }
                            break;
                        case 3:
                            switch (minor)
                            {
                                case 4:
                                    specific = "4";
                                    break;
                                default:
                                    // Swapping the placeholders puts the suffix first, so
                                    // "iPad3,1" becomes "New iPad".
                                    productFormat = "{1} {0}";
                                    specific = "New";
                                    break;
                            }
                            break;
                        case 4:
                            switch (minor)
                            {
                                case 4:
                                    // The format is set back to the caller's default order, and
                                    // simpleModel "mini 2" gives the short name "iPad mini 2".
                                    productFormat = "{0} {1}";
                                    specific = "mini 2";
                                    simpleModel = "mini 2";
                                    break;
                                case 8:
                                    productFormat = "{0} {1}";
                                    specific = "mini 3";
                                    simpleModel = "mini 3";
                                    break;
                                default:
                                    productFormat = "{0} {1}";
                                    specific = "Air";
                                    break;
                            }
                            break;
                        case 5:
                            switch (minor)
                            {
                                case 1:
                                case 2:
                                    productFormat = "{0} {1}";
                                    specific = "mini 4";
                                    simpleModel = "mini 4";
                                    break;
                                default:
                                    productFormat = "{0} {1}";
                                    specific = "Air 2";
                                    simpleModel = "Air 2";
                                    break;
                            }
                            break;
                        case 6:
                            switch (minor)
                            {
                                case 3:
                                case 4:
                                case 7:
                                case 8:
                                    specific = "Pro";
                                    break;
                            }
                            break;
                    }
                    break;
                case "AppleTV":
                    // The renamed prefix is used only for this table's result. "AppleTV5,3" gives
                    // "Apple TV 4G", while major 1 and unlisted majors return empty and fall back.
                    product = "Apple TV";
                    switch (major)
                    {
                        case 1:
                            specific = string.Empty;
                            break;
                        case 2:
                            specific = "2G";
                            break;
                        case 3:
                            specific = "3G";
                            break;
                        case 5:
                            specific = "4G";
                            break;
                    }
                    break;
                case "Watch":
                    // Renamed the same way; "Watch2,6" gives "Apple Watch Series 2 38mm".
                    product = "Apple Watch";
                    switch (major)
                    {
                        case 1:
                            switch (minor)
                            {
                                case 1:
                                    specific = "38mm";
                                    break;
                                case 2:
                                    specific = "42mm";
                                    break;
                            }
                            break;
                        case 2:
                            switch (minor)
                            {
                                case 3:
                                    specific = "Series 1 38mm";
                                    break;
                                case 4:
                                    specific = "Series 1 42mm";
                                    break;
                                case 6:
                                    specific = "Series 2 38mm";
                                    break;
                                case 7:
                                    specific = "Series 2 42mm";
                                    break;
                            }
                            break;
                    }
                    break;
            }
            return specific;
        }

        /// <summary>
        /// 获取recovery对应的cpu型号信息
        /// </summary>
        public static DataType.NSArray GetRecoveryHardwareList()
        {
            // Uses the same one-time download and returns the file's RecoveryHardwareList array,
            // or null when DownloadiOSNameMap reports false. Read errors are not caught here and
            // reach the caller.
            string appleiOSNameSavePath = BaseConfig.AppleiOSTypeFileSavePath;
            Loger.WriteLine("Recovery mode Download apple name file path is: " + appleiOSNameSavePath, LogerLevel.Debug);
            if (DownloadiOSNameMap(appleiOSNameSavePath))
            {
                Loger.WriteLine("Recovery mode  Download apple name file success ", LogerLevel.Debug);
                DataType.NSDictionary dic = DataType.NSDictionary.FromFile(BaseConfig.AppleiOSTypeFileSavePath, DataType.NSPropertyListFormat.Xml);
                return dic.TryGetArray("RecoveryHardwareList", null);
            }
            else
            {
                Loger.WriteLine("Recovery mode  Download apple name file failed ", LogerLevel.Debug);
                return null;
            }
        }
        //设备CPU默认信息
        private static Dictionary<string, CPUInfo> CPUDefaultDictionary = new Dictionary<string, CPUInfo>()
        {
            {"Apple A16 Bionic",        new CPUInfo("Apple A16 Bionic","3.5 GHz",6)},
            {"Apple M2",                new CPUInfo("Apple M2","3.5 GHz",8)},
            {"Apple A15 Bionic",        new CPUInfo("Apple A15 Bionic","3.2 GHz",6)},
            {"Apple M1",                new CPUInfo("Apple M1","3.2 GHz",8)},

            {"Apple A14 Bionic",        new CPUInfo("Apple A14 Bionic","3.0 GHz",6)},
            
            {"Apple A13 Bionic",        new CPUInfo("Apple A13 Bionic","2.7 GHz",6)},
            {"Apple A12 Bionic",        new CPUInfo("Apple A12 Bionic","2.7 GHz",6)},
            {"Apple A12X Bionic",        new CPUInfo("Apple A12X Bionic","2.5 GHz",8)},
            {"Apple A12Z Bionic",        new CPUInfo("Apple A12Z Bionic","2.5 GHz",8)},
            {"Apple A11 Bionic",        new CPUInfo("Apple A11 Bionic","2.4 GHz",6)},

            {"Apple A10 Fusion",        new CPUInfo("Apple A10 Fusion","2.3 GHz",2)},
            {"Apple A10X Fusion",       new CPUInfo("Apple A10X Fusion","2.3 GHz",3)},
            {"Apple A9",                new CPUInfo("Apple A9","1.8 GHz",2)},
            {"Apple A9X",               new CPUInfo("Apple A9X","1.8 GHz",2)},
            {"Apple A8",                new CPUInfo("Apple A8","1.4 GHz",2)},
            {"Apple A8X",               new CPUInfo("Apple A8X","1.4 GHz",3)},
            {"Apple A7",                new CPUInfo("Apple A7","1.3 GHz",2)},
            {"Apple A6",                new CPUInfo("Apple A6","1.3 GHz",2)},
            {"Apple A6X",               new CPUInfo("Apple A6X","1.3 GHz",2)},

            {"Apple A5",                new CPUInfo("Apple A5","1.0 GHz",2)},
            {"Apple A5X",               new CPUInfo("Apple A5X","1.0 GHz",2)},
        };
    }
}
