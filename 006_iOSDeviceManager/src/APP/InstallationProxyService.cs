/*
 * Wraps the native installation-proxy service of one connected device so callers can look up,
 * install and remove apps. Start opens the service with the device handle and keeps the returned
 * handle. Each other operation checks the started flag and returns false without a native call
 * until Start has succeeded. Dispose, called directly or from the finalizer, stops the service and
 * clears the handle and flag, so Start can open it again afterwards.
 */
using System;
using iOSDeviceManager.Connect;
using ComHelper.DataType;
using iOSDeviceManager.Helper;

namespace iOSDeviceManager.APP
{
    /// <summary>
    /// 应用管理服务
    /// </summary>
    public class InstallationProxyService:IDisposable
    {
        AMDevice device;
        /// <summary>
        /// Native service handle; IntPtr.Zero means no service is open, which both Start and
        /// Dispose test.
        /// </summary>
        IntPtr installproxyhandle;
        bool bStart;

        public InstallationProxyService(AMDevice device)
        {
            this.device = device;
            this.installproxyhandle = IntPtr.Zero;
            this.bStart = false;
        }

        ~InstallationProxyService()
        {
            // The finalizer reuses Dispose so an undisposed service is still stopped; the
            // zero-handle check makes a second call do nothing.
            Dispose();
        }

        public void Dispose()
        {
            if (installproxyhandle != IntPtr.Zero)
            {
                LibMobileAPI.AMDInstallProxyServiceStop(installproxyhandle);
                installproxyhandle = IntPtr.Zero;
                bStart = false;
            }

        }

        public bool Start()
        {
            // A repeated Start makes no native call and returns the stored flag; if the native
            // start fails, bStart stays false and false is returned.
            if ((!bStart) && (installproxyhandle == IntPtr.Zero))
            {
                bStart = (LibMobileAPI.AMDInstallProxyServiceStart(device.Handle, out installproxyhandle) == instproxy_error_t.INSTPROXY_E_SUCCESS);
            }
            return bStart;
        }
        /// <summary>
        /// Looks into specified applications on the device referenced by client and returns
        /// requested information about them.
        /// </summary>
        /// <param name="appIdentifiers">A string array that contains a list with application identifiers to
        /// look up. Nothing is looked up if this parameter is null.
        /// </param>
        public bool LookupApps(string[] appIdentifiers, out NSDictionary result)
        {
            result = new NSDictionary();
            if (appIdentifiers != null)
            {
                if (bStart)
                {
                    IntPtr data;
                    // The native lookup finds the end of the id array by a NULL entry.
                    string[] ids = new string[appIdentifiers.Length + 1];
                    // For example, two ids give a three-slot array whose last slot keeps its
                    // default null.
                    appIdentifiers.CopyTo(ids, 0);
                    if (LibMobileAPI.AMDInstallProxyServiceLookup(installproxyhandle, ids, out data) == instproxy_error_t.INSTPROXY_E_SUCCESS)
                    {
                        // A successful lookup with no data still returns true, with the empty
                        // dictionary created above.
                        if (data != IntPtr.Zero)
                        {
                            result = PListHelper.PtrToNSDictionary(data);
                        }
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 安装应用
        /// </summary>
        public bool Install(string ipa)
        {
            if (bStart)
            {
                // An empty path, or one that is not an existing local file, returns false before
                // any native call.
                if (!string.IsNullOrEmpty(ipa) && System.IO.File.Exists(ipa))
                {
                    IntPtr status;
                    if (LibMobileAPI.AMDInstallProxyServiceInstall(installproxyhandle, ipa, out status) == instproxy_error_t.INSTPROXY_E_SUCCESS)
                    {
                        return true;
                    }
                }

            }
            return false;
        }
        /// <summary>
        /// 卸载应用
        /// </summary>
        public bool Uninstall(string appid)
        {
            if (bStart)
            {
                if (!string.IsNullOrEmpty(appid))
                {
                    IntPtr status;
                    // The status output is discarded; only the returned error code decides the
                    // result.
                    if (LibMobileAPI.AMDInstallProxyServiceUnInstall(installproxyhandle, appid, out status) == instproxy_error_t.INSTPROXY_E_SUCCESS)
                    {
                        return true;
                    }
                }

            }
            return false;
        }
    }
}
