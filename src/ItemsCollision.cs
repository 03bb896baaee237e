/*
 * Pairs an item's object name with its tag.
 */
#region D_ITEMS_COLLISION
public struct ItemsCollision
{
    public string Name;
    public string Tag;
}
#endregion
