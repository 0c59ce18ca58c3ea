/*
 * Native layout of a property-list service client wrapping a generic service client, plus its
 * error codes, where zero is success, failures are negative and unknown errors are -256.
 */
namespace iOSDeviceManager.Helper;

public struct property_list_service_client_private
{
    public service_client_t parent;
}
public enum property_list_service_error_t : int
{
    PROPERTY_LIST_SERVICE_E_SUCCESS = 0,
    PROPERTY_LIST_SERVICE_E_INVALID_ARG = -1,
    PROPERTY_LIST_SERVICE_E_PLIST_ERROR = -2,
    PROPERTY_LIST_SERVICE_E_MUX_ERROR = -3,
    PROPERTY_LIST_SERVICE_E_SSL_ERROR = -4,
    PROPERTY_LIST_SERVICE_E_RECEIVE_TIMEOUT = -5,
    PROPERTY_LIST_SERVICE_E_NOT_ENOUGH_DATA = -6,
    PROPERTY_LIST_SERVICE_E_UNKNOWN_ERROR = -256
}
