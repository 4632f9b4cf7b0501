// Stand-in for the device's platform utilities (the native plugin a phone build links):
// there is no device settings screen here, so each call prints what it would open.
public static class NativePlatformUtils
{
    public static void OpenWifiSetting()
    {
        System.Console.WriteLine("[Device] open Wi-Fi settings");
    }
}
