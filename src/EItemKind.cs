/// <summary>
/// Item kinds; ITEM, with value 0, is the only member.
/// </summary>
public enum EItemKind
{
    ITEM = 0,
}
