public enum EItemDisplayType
{
    // MessageBoxItemCell.initItem draws display type 2 as an inventory item (0 coins, 1 lives, 3 gems).
    ITEM = 2,
}
