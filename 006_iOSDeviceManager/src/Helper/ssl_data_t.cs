/*
 * Holds an SSL session and context as opaque pointer-sized handles.
 */
namespace iOSDeviceManager.Helper;

public struct ssl_data_t
{
    public nint session;

    public nint ctx;
}
