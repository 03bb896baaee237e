/*
 * Holds a level id with a position and a target position.
 */
using UnityEngine;

#region STRUCT_DATA
public struct levelData
{
    public string Id;
    public float PosX;
    public float PosY;
    public float TargetX;
    public float TargetY;
}
#endregion
