/*
 * Service client record holding only its device connection.
 */
namespace iOSDeviceManager.Helper;

public struct service_client_t
{
    public idevice_connection_t connection;
}
