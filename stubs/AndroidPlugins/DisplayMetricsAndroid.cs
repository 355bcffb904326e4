// Stand-in for the DisplayMetricsAndroid plugin (screen size of an Android device).
public static class DisplayMetricsAndroid
{
    /// <summary>Screen diagonal: a fixed phone-sized 5 inches.</summary>
    public static float Inches
    {
        get { return 5f; }
    }
}
