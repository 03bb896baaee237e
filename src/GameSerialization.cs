using UnityEngine;
using LitJson;

/// <summary>
/// Reads VK's answers ({"response": ...}) for VKHandler on model_vk and hands the data to
/// GlobalManager, the settings dialog and PicLoader.
/// </summary>
public class GameSerialization : MonoBehaviour
{
	private GlobalManager globalManager;
	private PicLoader picLoader;
	private DialogVKSettings dlgVKSettings;

	public void DebugTrace(string message)
	{
	}

	void Start()
	{
		globalManager = GameObject.Find("obj_global").GetComponent<GlobalManager>();
		picLoader = gameObject.GetComponent<PicLoader>();
		// The settings dialog is only in the menu scene.
		GameObject objVKSettings = GameObject.Find("dlg_vksetting");
		if(objVKSettings != null)
		{
			dlgVKSettings = objVKSettings.GetComponent<DialogVKSettings>();
		}
	}

	/// <summary>
	/// users.get with fields=id: {"response":[{"id":1}]}.
	/// </summary>
	public void VKLoginParse(string json)
	{
		DebugTrace("VKLoginParse " + json);
		JsonData user = JsonMapper.ToObject(json)["response"][0];
		globalManager.ownUserVKData.userId = user["id"].ToString();
	}

	/// <summary>
	/// users.get with fields=photo_100: the name goes to the settings dialog, the picture is
	/// fetched by PicLoader.
	/// </summary>
	public void VKUsersDataParse(string json)
	{
		DebugTrace("VKUsersDataParse " + json);
		JsonData user = JsonMapper.ToObject(json)["response"][0];
		globalManager.ownUserVKData = ReadUser(user);
		dlgVKSettings.SetUserName(globalManager.ownUserVKData.firstName, globalManager.ownUserVKData.lastName);
		picLoader.LoadPictureHandler();
	}

	/// <summary>
	/// apps.getFriendsList (extended, fields=photo_100): {"response":{"count":2,"items":[...]}}.
	/// </summary>
	public void VKGetFriendsListInvite(object obj)
	{
		JsonData items = JsonMapper.ToObject(JsonMapper.ToJson(obj))["response"]["items"];
		FriendInfo[] friends = new FriendInfo[items.Count];
		for(int i = 0; i < items.Count; i++)
		{
			friends[i] = ReadUser(items[i]);
		}
		globalManager.friendList = friends;
		dlgVKSettings.GenerateFrendsList();
		picLoader.LoadPictureFriendsListHandler();
	}

	/// <summary>
	/// apps.sendRequest: {"response": request id}.
	/// </summary>
	public void VKSInviteAnswer(string json)
	{
		DebugTrace("VKSInviteAnswer " + json);
	}

	/// <summary>
	/// groups.join: {"response":1} on success; an error answer has no response and counts as 0.
	/// </summary>
	public void VKGroupJoinAnswer(string json)
	{
		DebugTrace("VKGroupJoinAnswer " + json);
		JsonData answer = JsonMapper.ToObject(json);
		int response = 0;
		if(answer.ContainsKey("response"))
		{
			response = int.Parse(answer["response"].ToString());
		}
		dlgVKSettings.JoinEnd(response);
	}

	private FriendInfo ReadUser(JsonData user)
	{
		FriendInfo info = new FriendInfo();
		info.userId = user["id"].ToString();
		info.firstName = user["first_name"].ToString();
		info.lastName = user["last_name"].ToString();
		info.urlPic = user["photo_100"].ToString();
		return info;
	}
}
