/*
 * Enum sets that describe AdColony ad settings: user metadata (education, gender, marital status),
 * ad orientation, zone kind, in-app-purchase engagement, and publisher-service notification and
 * status values. The three metadata enums start with Unknown, so their default value of zero means
 * unknown.
 */
namespace AdColony
{
    public enum AdMetadataEducationLevelType
    {
        Unknown,
        GradeSchool,
        SomeHighSchool,
        HighSchool,
        SomeCollege,
        AssociateDegree,
        BachelorDegree,
        GraduateDegree,
    }

    public enum AdMetadataGenderType
    {
        Unknown,
        Male,
        Female,
    }

    public enum AdMetadataMaritalStatusType
    {
        Unknown,
        Single,
        Married,
    }

    public enum AdOrientationType
    {
        AdColonyOrientationPortrait,
        AdColonyOrientationLandscape,
        AdColonyOrientationAll,
    }

    public enum AdZoneType
    {
        AdColonyZoneTypeInterstitial,
        AdColonyZoneTypeBanner,
        AdColonyZoneTypeNative,
    }

    public enum AdsIAPEngagementType
    {
        AdColonyIAPEngagementEndCard,
        AdColonyIAPEngagementOverlay,
    }

    /// <summary>
    /// Flags enum: None is 0, and Toast and Modal are separate bits that can be combined, so Toast
    /// | Modal gives 3.
    /// </summary>
    [System.Flags]
    public enum PubServicesNotificationType
    {
        None = 0,
        Toast = 1,
        Modal = 2,
    }

    [System.Flags]
    public enum PubServicesPushNotificationType
    {
        None = 0,
        Badge = 1,
        Sound = 2,
        Alert = 3,
    }

    /// <summary>
    /// Plain enum rather than flags, so one status is held at a time, starting from Unknown at 0.
    /// </summary>
    public enum PubServicesStatusType
    {
        Unknown,
        Unavailable,
        Connecting,
        Available,
        Invisible,
        Maintenance,
        Disabled,
        Banned,
    }
}
