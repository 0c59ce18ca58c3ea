using System;
using System.Reflection;

namespace PublicUtils
{
    /// <summary>
    /// Settings of the uninstaller, read from its command line.
    /// </summary>
    public static class AppConsts
    {
        // Tracking ids of the data collection service, one per brand.
        public const string SparrowID_Syromex = "sparrow-syromex";
        public const string SparrowID_dormeTia = "sparrow-dormetia";
        public const string SparrowID_Elvador = "sparrow-elvador";

        public static int PID;
        public static string AppVer = "";
        public static string Brand = "";
        public static string ProductName = "";
        public static string ShortProductName = "";
        public static string Language3 = "ENU";
        public static string ConfigUrl = "";
        public static string ExeFilePath = "";
        public static string ConfigFilePath = "";
        public static string InstallPath = "";
        public static string TrueUninstallFileName = "";
        public static string UninstallJumpUrl = "";

        /// <summary>
        /// Reads "/Name value" switches, one per field above and named as it is (letter case is
        /// ignored), e.g. /PID 12 /Language3 ENU /ConfigUrl "http://...". Unknown switches are skipped.
        /// </summary>
        public static void ReadCmdLine(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (!args[i].StartsWith("/"))
                    continue;
                FieldInfo field = typeof(AppConsts).GetField(args[i].Substring(1),
                    BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
                if (field == null || field.IsLiteral)
                    continue;
                string value = args[++i];
                if (field.FieldType == typeof(int))
                {
                    int number;
                    int.TryParse(value, out number);
                    field.SetValue(null, number);
                }
                else
                {
                    field.SetValue(null, value);
                }
            }
        }

        /// <summary>
        /// The page type reported with a product click: "uninstall" for the uninstall page's list,
        /// "all" for the all-products kind, else the kind key itself.
        /// </summary>
        public static string GetProductKind(string source)
        {
            if (source == "uninstallprocess")
                return "uninstall";
            if (string.IsNullOrEmpty(source) || source == "0")
                return "all";
            return source;
        }
    }
}
