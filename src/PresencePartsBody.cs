/*
 * Flags which body parts are present, plus a held item number.
 */
#region STRUCT_DATA
public struct PresencePartsBody
{
    public bool Trunk;
    public bool Hands;
    public bool Foots;
    public bool Wings;
    public int Item;
}
#endregion
