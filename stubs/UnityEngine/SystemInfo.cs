// Stands in for UnityEngine.SystemInfo and DeviceType (fixed values for a headless device).
namespace UnityEngine
{
    public sealed class SystemInfo
    {
        public static string deviceModel { get { return "Headless"; } }
        public static string deviceName { get { return "Headless"; } }
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
    }

    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3
    }
}
