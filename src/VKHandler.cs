/*
 * Wraps VK login, profile lookup, sharing, invites and group joins for the game. Each request
 * builds a parameter dictionary and calls the SDK with a callback, and most callbacks serialize
 * the reply to JSON and pass it to the GameSerialization component on the same object. The user id
 * is saved under player_info/vk_id once profile data arrives and is read back at start when a
 * session exists.
 */
using System;
using System.Collections.Generic;
using com.telrevik.vk;
using JsonFx.Json;
using UnityEngine;
using Vkontakte.Unity;

public class VKHandler : MonoBehaviour
{
    string linkGame = "https://play.google.com/store/apps/details?id=com.ralmera.bones";

    #region SYSTEM_REGION
    private GlobalManager globalManager;
    private ModelLevel modelLevel;
    private DialogInfo dlgInfo;
    private ModelAnalytics modelAnalytics;
    Action funcAfterLogin;
    Action funcPostSucces;

    public void DebugTrace(string message)
	{
	}

    void Start()
	{
        globalManager = GameObject.Find("obj_global").GetComponent<GlobalManager>();
        modelLevel = GameObject.Find("model_level").GetComponent<ModelLevel>();
        dlgInfo = GameObject.Find("dlg_info").GetComponent<DialogInfo>();
        modelAnalytics = GameObject.Find("model_analytics").GetComponent<ModelAnalytics>();
        DebugTrace("Start");

        // Restores the saved id only for an existing session; without one the id is left as it
        // was.
        if(IsLoggedIn())
        {
        	DebugTrace("Get id User");
        	globalManager.ownUserVKData.userId = modelLevel.GetValue("player_info", "vk_id", string.Empty);
        }
        DebugTrace("IsLoggedIn () = " + IsLoggedIn());
    }
    #endregion

    #region LOGIN_REGION

    public void VKLoginManual(Action func_after_login = null)
	{
        DebugTrace("VKLoginManual");
        // Kept for LoginResponse; each call replaces the previous callback.
        funcAfterLogin = func_after_login;
        VKontakte.login(LoginResponse);
    }

    public void VKLogOut()
	{
        DebugTrace("VKLogOut");
        VKontakte.logout();
    }

    void LoginResponse(string response)
	{
        // Any response other than this string counts as failure, and the stored callback is not
        // run.
        if (response == "AUTH_SUCCESSFUL")
		{
            DebugTrace("AUTH_SUCCESSFUL");
            if(globalManager.ownUserVKData.userId == null)
			{
				DebugTrace("[ globalManager.ownUserVKData.userId ] ID is null");
			}

			// Requests the id before running the caller's action; the id itself is parsed in
			// GetIdDataCallBack when the reply arrives.
			GetUserId();
            modelAnalytics.SendConnectingSocialNetwork("vk");
			if(funcAfterLogin != null)
			{
				funcAfterLogin();
			}
		} 
		else
		{
            DebugTrace("UNITY FAILED");
		}
    }

    public bool IsLoggedIn()
	{
        return VKontakte.isLoggedIn();
    }

    void GetUserId()
	{
        DebugTrace("[VKHandler][GetUserId]");
        var param = new Dictionary<string, object>();
        param.Add("fields", "id");
        VKontakte.Api("users.get", param, GetIdDataCallBack);
    }

    void GetIdDataCallBack(object obj)
	{
        // Re-serializes the SDK's reply object so GameSerialization receives a JSON string.
        string json = JsonWriter.Serialize(obj);
        gameObject.GetComponent<GameSerialization>().VKLoginParse(json);
    }
	#endregion

    #region DATA_USERS_REGION
    public void GetUserData()
    {
		DebugTrace("VKGetUrlPic userId " + globalManager.ownUserVKData.userId);
        var param = new Dictionary<string, object>();
        // Relies on ownUserVKData.userId already being set, either in Start or by the login
        // lookup.
        param.Add("user_ids", globalManager.ownUserVKData.userId);
        param.Add("fields", "photo_100");
        VKontakte.Api("users.get", param, GetUsersDataCallBack);
    }

    void GetUsersDataCallBack(object obj)
	{
        string json = JsonWriter.Serialize(obj);
		DebugTrace("JSON-callback: " + json);
        gameObject.GetComponent<GameSerialization>().VKUsersDataParse(json);
        // Saves the id after parsing; this is the value Start reads back on the next launch.
        modelLevel.UpdateValue("player_info", "vk_id", globalManager.ownUserVKData.userId);
    }
    #endregion

    #region POST_REGION
    public void SharePost(string message, Action func_succes = null)
    {
        // Overwritten on each share, so only the latest request's action can run.
        funcPostSucces = func_succes;
        var param = new Dictionary<string, object>();
        param.Add("gameName", Application.productName);
        param.Add("message", message);
        param.Add("link", linkGame);
        VKontakte.share(param, SharePostCallback);
    }
    
    void SharePostCallback(string data)
    {
        // Only a successful share shows the info dialog, logs analytics and runs the action; other
        // replies are ignored.
        if (data == "SHARE_SUCCESSFUL")
		{
            dlgInfo.Show("str_vkhandler_post");
            modelAnalytics.SendPostingSocialNetwork("vk", "Share Level Complete");
			if(funcPostSucces != null)
			{
				funcPostSucces();
			}
		}
    }
	#endregion

    #region WIDGET_REGION
    public void GetInviteList()
    {
        var param = new Dictionary<string, object>();
        // Asks for up to 1000 invitable friends, with extended data and the photo_100 field.
        param.Add("extended", 1);
        param.Add("count", 1000);
        param.Add("type", "invite");
        param.Add("fields", "photo_100");
        VKontakte.Api("apps.getFriendsList", param, InviteListCallback);
    }
    
    void InviteListCallback(object obj)
    {
        // Unlike the other callbacks, this passes the raw reply object on without converting it to
        // JSON.
        gameObject.GetComponent<GameSerialization>().VKGetFriendsListInvite(obj);
		DebugTrace("Friend Count = " + globalManager.friendList.Length);
    }
	
	public void VKSInviteSendRequest(string id, string text)
	{
		var param = new Dictionary<string, object>();
		// Sends an invite request with the given text to one user.
		param.Add("user_id", id);
		param.Add("text", text);
		param.Add("type", "invite");
		param.Add("name", "invite_friend");
		param.Add("key", "invite_friend_good");
		VKontakte.Api("apps.sendRequest", param, VKSInviteAnswerCallback);
	}
	
	void VKSInviteAnswerCallback(object obj)
	{
		string json = JsonWriter.Serialize(obj);
		gameObject.GetComponent<GameSerialization>().VKSInviteAnswer(json);
	}

	public void VKGroupJoin(string groupId)
	{
		var param = new Dictionary<string, object>();
		param.Add("group_id", groupId);
		VKontakte.Api("groups.join", param, VKGroupJoinAnswerCallback);
	}
	
	void VKGroupJoinAnswerCallback(object obj)
	{
		string json = JsonWriter.Serialize(obj);
		gameObject.GetComponent<GameSerialization>().VKGroupJoinAnswer(json);
	}
    #endregion
}
