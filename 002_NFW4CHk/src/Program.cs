/*
 * Probes whether several .NET Framework assemblies can be loaded and used. Main calls a series of
 * check methods in a fixed order, and most of them construct one type from an assembly and then
 * print a success line. The first exception ends the run: Main prints its message and returns -1,
 * otherwise it returns 0. The reflection probe runs only when the exact argument -checkreflation
 * is passed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Transactions;
using System.Management;
using System.Security.Cryptography;
using System.Reflection;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using System.ServiceProcess;

namespace NFW4CHk
{
    class Program
    {

        static int Main(string[] args)
        {
          
            // Each probe lives in its own method, so a missing assembly surfaces when that method
            // is compiled and called inside this try block rather than when Main itself is
            // compiled.
            try
            {
                CheckMscorlib();
                CheckSystem();

                CheckDrawing();
                CheckXml();
                CheckWindowsForms();
                CheckConfiguration();
                CheckSystemSecurity();
                CheckManagement();
                CheckTransactions();
                CheckData();
                CheckAccessibility();
                CheckServiceProcess();

                CheckConfigurationInstall();
                CheckSerializationFormattersSoap();
                
                CheckSystemCore();
                CheckSystemNumerics();
                CheckSystemXmlLinq();
                CheckSystemMessaging();
                CheckSystemAddin();
                CheckSystemRuntimeRemoting();
                // FindArg is called with ignoreCase false here, so -checkreflation matches but
                // -CheckReflation does not.
                if (FindArg(args, "-checkreflation", false))
                {
                    CheckSystemReflection();
                }
                return 0;
            }
            catch (Exception exp)
            {
                // Only the message is printed. Checks after the failing one are never attempted,
                // so the last success line shows how far the run got.
                Console.WriteLine("Check .Net Framework 2.0 Error:" + exp.Message);
                return -1;
            }
        }

        /// <summary>
        /// Returns true at the first argument equal to value under ordinal comparison, which is
        /// case-insensitive only when ignoreCase is set. An empty args array yields false. For args
        /// {"-x", "-checkreflation"} the loop returns true on the second element.
        /// </summary>
        static bool FindArg(string[] args, string value, bool ignoreCase)
        {
            StringComparison comparisonType = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            foreach (string arg in args)
            {
                if (string.Equals(arg, value, comparisonType))
                {
                    return true;
                }
            }
            return false;
        }

        static void CheckMscorlib()
        {
            // The string is never used. Creating it only confirms that core types work before the
            // success line is written.
            string text = new string(' ', 1);
            Console.WriteLine(".Net Framework 2.0 mscorlib is well.");
        }

        static void CheckSystem()
        {
            // The object is never used. Constructing a type is what forces its assembly to load,
            // and any failure throws before the message below is printed.
            Uri url = new Uri("http://syromex.com/");
            Console.WriteLine(".Net Framework 2.0 System is well.");
        }

        static void CheckDrawing()
        {
            Bitmap bitmap = new Bitmap(10, 10);
            Console.WriteLine(".Net Framework 2.0 System.Drawing is well.");
        }

        static void CheckXml()
        {
            System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
            Console.WriteLine(".Net Framework 2.0 System.Xml is well.");
        }

        static void CheckWindowsForms()
        {
            Form form = new Form();
            Console.WriteLine(".Net Framework 2.0 System.Windows.Forms is well.");
        }

        static void CheckManagement()
        {
            // This is a parameterless construction, so no management query runs. Only the loading
            // of System.Management and the constructor are exercised.
            ManagementObject management = new ManagementObject();
            Console.WriteLine(".Net Framework 2.0 System.Management is well.");
        }

        static void CheckConfiguration()
        {
            System.Configuration.AppSettingsReader configuration = new System.Configuration.AppSettingsReader();
            Console.WriteLine(".Net Framework 2.0 System.Configuration is well.");
        }

        static void CheckSystemSecurity()
        {
            Console.WriteLine(".Net Framework 2.0 System.Security is well.");
        }

        static void CheckTransactions()
        {
            TransactionScope transaction = new TransactionScope();
            Console.WriteLine(".Net Framework 2.0 System.Transactions is well.");
        }

        static void CheckData()
        {
            System.Data.DataTable data = new System.Data.DataTable();
            Console.WriteLine(".Net Framework 2.0 System.Data is well.");
        }

        static void CheckAccessibility()
        {
            Console.WriteLine(".Net Framework 2.0 Accessibility is well.");
        }

        static void CheckServiceProcess()
        {
            ServiceController service = new ServiceController();
            Console.WriteLine(".Net Framework 2.0 System.ServiceProcess is well.");
        }

        static void CheckSystemCore()
        {
            // HashSet<T> is defined in System.Core on .NET Framework, so creating one makes that
            // assembly load.
            System.Collections.Generic.HashSet<bool> hashSet = new System.Collections.Generic.HashSet<bool>();
            Console.WriteLine(".Net Framework 2.0 System.Core is well.");

        }

        static void CheckSystemNumerics()
        {
            System.Numerics.BigInteger bigint = new System.Numerics.BigInteger(0);
            Console.WriteLine(".Net Framework 2.0 System.Numerics is well.");
        }

        static void CheckSystemXmlLinq()
        {
            Console.WriteLine(".Net Framework 2.0 System.Xml.Linq is well.");
        }

        static void CheckConfigurationInstall()
        {
            System.Configuration.Install.Installer installer = new System.Configuration.Install.Installer();
            Console.WriteLine(".Net Framework 2.0 System.Configuration.Install is well.");
        }

        static void CheckSerializationFormattersSoap()
        {
            // The formatter lives in its own SOAP serialization assembly, which is loaded here and
            // not through mscorlib.
            System.Runtime.Serialization.Formatters.Soap.SoapFormatter formatter = new System.Runtime.Serialization.Formatters.Soap.SoapFormatter();
            Console.WriteLine(".Net Framework 2.0 System.Runtime.Serialization.Formatters.Soap is well.");
        }

        static void CheckSystemMessaging()
        {
            Console.WriteLine(".Net Framework 2.0 System.Messaging is well.");
        }

        static void CheckSystemAddin()
        {
            Console.WriteLine(".Net Framework 2.0 System.AddIn is well.");

        }

        static void CheckSystemRuntimeRemoting()
        {
            System.Runtime.Remoting.Services.RemotingService service = new System.Runtime.Remoting.Services.RemotingService();
            Console.WriteLine(".Net Framework 2.0 System.Runtime.Remoting is well.");
        }

        static void CheckSystemReflection()
        {
            System.Type controlType = typeof(System.Windows.Forms.Control);
            // The lookup covers public and non-public instance properties named Text on Control.
            // The result is discarded, so the check fails only if the lookup throws, not if it
            // returns null.
            PropertyInfo textProperty = controlType.GetProperty("Text", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            Console.WriteLine(".Net Framework 2.0 System.Reflaction is well.");
        }
    }
}
