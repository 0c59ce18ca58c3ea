/*
 * Wraps one named service on a device as a start/stop session that exchanges property-list
 * packets. Start must succeed before SendPacket or ReceivePacket do anything, since both check the
 * started flag and the native handle and otherwise return false. Sending converts an NSDictionary
 * to plist bytes, parses them into a native plist handle, sends that handle as XML or binary and
 * then releases it. Receiving turns the native reply back into an NSDictionary. Stop and Dispose
 * release the native service handle, and the finalizer calls Dispose.
 */
using System;
using ComHelper.DataType;
using iOSDeviceManager.Helper;
using ComHelper;

namespace iOSDeviceManager.Connect
{
    internal class Service : IDisposable
    {
        private AMDevice device;
        private string serviceName;
        private IntPtr serviceHandle;
        /// <summary>
        /// Set only when Start succeeds; together with a nonzero handle it gates sending and
        /// receiving.
        /// </summary>
        private bool bStart;

        public Service(AMDevice device, string servicename)
        {
            this.device = device;
            this.serviceName = servicename;
            this.serviceHandle = IntPtr.Zero;
            this.bStart = false;
        }

        ~Service()
        {
            this.Dispose();
        }

        public void Dispose()
        {
            if (serviceHandle != IntPtr.Zero) LibMobileAPI.AMDStopService(serviceHandle);
            serviceHandle = IntPtr.Zero;
        }

        public bool Start()
        {
            // Once started, further calls return true without opening a second service, while a
            // failed start is tried again on the next call.
            if (!bStart)
            {
                bStart = LibMobileAPI.AMDStartService(device.Handle, serviceName, out serviceHandle) == idevice_error_t.IDEVICE_E_SUCCESS;
            }
            return bStart;
        }

        /// <summary>
        /// Returns true even when nothing was started, and clears the flag so later sends and
        /// receives fail until Start runs again.
        /// </summary>
        public bool Stop()
        {
            if (serviceHandle != IntPtr.Zero)
            {
                LibMobileAPI.AMDStopService(serviceHandle);
                serviceHandle = IntPtr.Zero;
            }
            bStart = false;
            return true;
        }

        public bool SendPacket(NSDictionary sendplist, NSPropertyListFormat format)
        {
            bool bresult = false;
            try
            {
                if (bStart && serviceHandle != IntPtr.Zero && sendplist != null)
                {
                    // Both branches build the same native plist from the same bytes; only the send
                    // call, and so the wire encoding, differs. Any format other than XML is sent
                    // as binary.
                    if (format == NSPropertyListFormat.NSPropertyListXMLFormat_v1_0)
                    {
                        byte[] buffer = PListConvert.ToPlist(sendplist);
                        if (buffer != null && buffer.Length > 0)
                        {
                            IntPtr hPlist;
                            PListHelper.PListFromData(buffer, (UInt32)buffer.Length, out hPlist);
                            if(hPlist != IntPtr.Zero)
                            {
                                bresult = LibMobileAPI.SendXmlPlistByPropertyService(serviceHandle, hPlist) == property_list_service_error_t.PROPERTY_LIST_SERVICE_E_SUCCESS;
                                // The handle is released only after the send result is read, so
                                // the native plist stays alive for the whole send.
                                PListHelper.PlistRelease(hPlist);
                            }
                        }
                    }
                    else
                    {
                        byte[] buffer = PListConvert.ToPlist(sendplist);
                        if (buffer != null && buffer.Length > 0)
                        {
                            IntPtr hPlist;
                            PListHelper.PListFromData(buffer, (UInt32)buffer.Length, out hPlist);
                            if (hPlist != IntPtr.Zero)
                            {
                                bresult = LibMobileAPI.SendBinaryPlistByPropertyService(serviceHandle, hPlist) == property_list_service_error_t.PROPERTY_LIST_SERVICE_E_SUCCESS;
                                PListHelper.PlistRelease(hPlist);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("SendPacket failed: ", ex);
            }
            return bresult;
        }

        public bool ReceivePacket(out NSDictionary response)
        {
            bool bresult = false;
            // Callers get an empty dictionary rather than null on every failure path, including
            // exceptions.
            response = new NSDictionary();
            try
            {
                if (bStart && serviceHandle != IntPtr.Zero)
                {
                    IntPtr hPlist;
                    // A successful receive with a zero plist handle still returns true, leaving
                    // the response empty.
                    bresult = LibMobileAPI.ReceiveByPropertyService(serviceHandle, out hPlist) == property_list_service_error_t.PROPERTY_LIST_SERVICE_E_SUCCESS;
                    if (bresult && hPlist != IntPtr.Zero)
                    {
                        response = PListHelper.PtrToNSDictionary(hPlist);
                        PListHelper.PlistRelease(hPlist);
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("ReceivePacket failed: ", ex);
            }
            return bresult;
        }
    }
}
