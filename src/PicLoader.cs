/*
 * Downloads profile pictures for the player and their friends and gives them to the settings
 * dialog. The player's picture goes straight to the dialog once loaded. Friend pictures are
 * collected into a buffer and counted, and when the last one arrives they are written into the
 * global friend list in one pass, after which the dialog refreshes its friend icons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PicLoader : MonoBehaviour
{
	private GlobalManager globalManager;
	private DialogVKSettings dlgVKSettings;
	private GameObject objVKSettings;
	private delegate void LoadPictureCallback(string profileId, Texture texture);
	private delegate void LoadPictureFriendsCallback(string profileId, Texture texture);

	private int countLoadTexFriends;
	private int countNeedLoadTexFriends;
	private Dictionary<string, Texture> loadFriendsBufferEntry;

	void Start()
	{
		globalManager = GameObject.Find("obj_global").GetComponent<GlobalManager>();
		objVKSettings = GameObject.Find("dlg_vksetting");
		if(objVKSettings != null)
		{
			dlgVKSettings = objVKSettings.GetComponent<DialogVKSettings>();
		}
	}

	public void LoadPictureHandler()
	{
		// Downloads only when a URL exists and no texture is cached yet.
		if(globalManager.ownUserVKData.urlPic != string.Empty)
		{
			if(globalManager.ownUserVKData.texPic == null)
			{
				LoadPictureURL(globalManager.ownUserVKData.userId, globalManager.ownUserVKData.urlPic, LoadPictureCallbackAfterDataSocial);
			}
		}
	}

	private IEnumerator LoadPictureEnumerator(string profileId, string url, LoadPictureCallback callback)
	{
		WWW www = new WWW(url);

		// Yielding the WWW suspends the coroutine until the download finishes.
		yield return www;
		callback(profileId, www.texture);
		www.Dispose();
	}

	private void LoadPictureURL(string profileId, string url, LoadPictureCallback callback)
	{
		StartCoroutine(LoadPictureEnumerator(profileId, url, callback));
	}

	private void LoadPictureCallbackAfterDataSocial(string profileId, Texture texture)
	{
		dlgVKSettings.SetTextureUserIcon(texture as Texture2D);
	}

	public void LoadPictureFriendsListHandler()
	{
		// Counters and buffer are reset on each call, so the completion check counts only this
		// round.
		countLoadTexFriends = 0;
		countNeedLoadTexFriends = 0;
		loadFriendsBufferEntry = new Dictionary<string, Texture>();
		
		// The first pass counts pending downloads before any starts, so countNeedLoadTexFriends is
		// final before any callback compares against it.
		for(int i = 0; i < globalManager.friendList.Length; i++)
		{
			if(globalManager.friendList[i].urlPic != string.Empty)
			{
				if(globalManager.friendList[i].texPic == null)
				{
					countNeedLoadTexFriends++;
				}
			}
		}
		
		for(int i = 0; i < globalManager.friendList.Length; i++)
		{
			if(globalManager.friendList[i].urlPic != string.Empty)
			{
				if(globalManager.friendList[i].texPic == null)
				{
					LoadPictureFriendsURL(globalManager.friendList[i].userId, globalManager.friendList[i].urlPic, LoadPictureFriendsCallbackAfterDataSocial);
				}
			}
		}
	}

	private IEnumerator LoadPictureFriendsEnumerator(string profileId, string url, LoadPictureCallback callback)
	{
		WWW www = new WWW(url);
		
		yield return www;
		callback(profileId, www.texture);
		www.Dispose();
		// Counted only after the callback, so inside the callback the count still excludes the
		// current picture.
		countLoadTexFriends++;
	}

	private void LoadPictureFriendsURL(string profileId, string url, LoadPictureCallback callback)
	{
		StartCoroutine(LoadPictureFriendsEnumerator(profileId, url, callback));
	}

	private void LoadPictureFriendsCallbackAfterDataSocial(string profileId, Texture texture)
	{
		loadFriendsBufferEntry.Add(profileId, texture);
		// Adds one for the picture being handled: with three pending, the third callback sees 2 +
		// 1 == 3 and finishes. With none pending no callback runs and the dialog is not refreshed.
		if(countLoadTexFriends + 1 == countNeedLoadTexFriends)
		{
			CheckStatusLoadTextureFriends();
		}
	}

	private void CheckStatusLoadTextureFriends()
	{
		for(int i = 0; i < globalManager.friendList.Length; i++)
		{
			foreach(var EntryData in loadFriendsBufferEntry)
			{
				if(globalManager.friendList[i].userId == EntryData.Key)
				{
					globalManager.friendList[i].texPic = EntryData.Value as Texture2D;
					break;
				}
			}
		}
		dlgVKSettings.SetTextureIconFriends();
	}
}
