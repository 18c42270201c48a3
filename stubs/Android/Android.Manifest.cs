// Stand-in for Android.Manifest (.NET for Android): the names of the permissions the app asks for.
namespace Android;

public static class Manifest
{
    public static class Permission
    {
        public const string BluetoothConnect = "android.permission.BLUETOOTH_CONNECT";
        public const string BluetoothScan = "android.permission.BLUETOOTH_SCAN";
    }
}
