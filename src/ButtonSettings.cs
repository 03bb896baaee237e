/*
 * Holds a button's id, its text id and the action it runs.
 */
using System;

#region D_BUTTON_SETTINGS_DATA
public struct ButtonSettings
{
    public string Id;
    public string TextID;
    public Action Func;
}
#endregion
