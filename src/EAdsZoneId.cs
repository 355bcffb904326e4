/// <summary>
/// Ad zones compared by name with the zone ids AdsManager reports.
/// </summary>
public enum EAdsZoneId
{
    tryForFreeItem = 0,
    LifeRewardVideo = 1,
}
