// Stand-in for the maker's device-info plugin: the facts of this stand-in device (version 1.0 build 1, one fixed id).
public static class SystemInfoHelper
{
	public static string BundleShortVersion { get { return "1.0"; } }

	public static string BundleVersion { get { return "1"; } }

	public static string DeviceID { get { return "standin-device-0001"; } }
}
