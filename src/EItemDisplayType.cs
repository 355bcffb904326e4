public enum EItemDisplayType
{
    ITEM = 0,
}
