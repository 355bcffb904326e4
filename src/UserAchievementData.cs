/// <summary>
/// The player's progress in one achievement category; rewardCount is the number of tiers already
/// claimed. Saved as JSON, so it keeps public fields and a parameterless constructor.
/// </summary>
[System.Serializable]
public class UserAchievementData
{
    public string category;
    public int value;
    public int rewardCount;

    public UserAchievementData()
    {
    }

    public UserAchievementData(string category)
    {
        this.category = category;
        this.value = 0;
        this.rewardCount = 0;
    }
}
