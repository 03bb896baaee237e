/*
 * Holds a friend's id, names, picture URL and loaded texture.
 */
using UnityEngine;

#region FRIEND_DATA
public struct FriendInfo
{
	public string userId;
	public string firstName;
	public string lastName;
	public string urlPic;
	public Texture2D texPic;
}
#endregion
