/*
 * Settings dialog for the VK social login. It shows login state, user name and icon, lets the user
 * invite friends from a list, and offers to join two groups. Start caches components and texts,
 * sets the panel state, hides itself, and then handles a pending token response. VKHandler calls
 * run outside this class; CheckLogIn is passed as their callback, and GenerateFrendsList,
 * SetTextureIconFriends and JoinEnd are public for later steps. The friends panel and the main
 * panel swap, and Hide goes back from friends to main before it closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogVKSettings : MonoBehaviour
{
	/// <summary>
	/// Slot layout: x is 270, and slot i is at y = -64 - 116*i. For 3 friends the slots are at -64,
	/// -180 and -296, and the content height is 64 + 348 = 412.
	/// </summary>
	const float beginX = 270f;
	const float beginY = 64f;
	const float deltaY = 116f;
	
	public GameObject objActive;
	public GameObject objMain;
	public GameObject objFriend;
	public Image imgUserIcon;
	public Text txtUserFirstName;
	public Text txtUserLastName;
	public Text txtLogState;
	public Text txtBtnInvite;
	public GameObject objContent;
	public GameObject objSlotSample;
	public GameObject objFriendsLoading;
	public GameObject objBtnFriend;
	
	VKHandler vkHandler;
	GlobalManager globalManager;
	GameXmlParser allTexts;
	DialogSettings dlgSettings;
	DialogInfo dlgInfo;
	ModelConnection modelConnection;
	QueueController queueController;

	string strLogIn;
	string strLogOut;
	string strInvateText;

	Animator mainAnimator;
	bool isShown;

	public void DebugTrace(string message)
	{
	}

	void Start ()
	{
		globalManager = GameObject.Find("obj_global").GetComponent<GlobalManager>();
		allTexts = GameObject.Find("obj_common").GetComponent<GameXmlParser>();
		mainAnimator = gameObject.GetComponent<Animator>();

		gameObject.GetComponent<RectTransform>().localPosition = new Vector2(gameObject.GetComponent<RectTransform>().localPosition.x, 0f);
		
		vkHandler = GameObject.Find("model_vk").GetComponent<VKHandler>();
		dlgSettings = GameObject.Find("dlg_settings").GetComponent<DialogSettings>();
		dlgInfo = GameObject.Find("dlg_info").GetComponent<DialogInfo>();
		modelConnection = GameObject.Find("model_connection").GetComponent<ModelConnection>();
		queueController = GameObject.Find("obj_queue_controller").GetComponent<QueueController>();

		strLogIn = allTexts.GetRowText("str_vksetting_login");
		strLogOut = allTexts.GetRowText("str_vksetting_logout");
		strInvateText = allTexts.GetRowText("str_vksetting_invate_text");
		txtBtnInvite.text = allTexts.GetRowText("str_vksetting_invite");

		// Starts on the main panel with any leftover friend slots destroyed.
		HideFrendsList();

		CheckLogIn();

		// Only the template is hidden; each clone is turned on one by one in GenerateFrendsList.
		objSlotSample.SetActive(false);
		
		Activate(false);
		CheckTokenResponse();
	}

	public void Show()
	{
		if (!isShown) {
			Activate(true);
			queueController.AddDialog(gameObject, Hide);

			mainAnimator.SetBool("show", true);
		}
	}

	public void Hide()
	{
		// While the friends panel is open, closing returns to the main panel and the dialog stays
		// in the queue.
		if (objFriend.activeSelf) {
			HideFrendsList();
		} else {
			mainAnimator.SetBool("show", false);
			queueController.RemoveCurrentDialog();
		}
	}
	
	public void HideEnd()
	{
		Activate(false);
	}
	
	void Activate(bool active)
	{
		objActive.SetActive(active);
		isShown = active;
	}

	public void LogIn()
	{
		if (modelConnection.IsNetworkAvailable()) {
			// The same button toggles: logged in means log out now; otherwise an async manual
			// login runs, with CheckLogIn as its completion callback.
			if (vkHandler.IsLoggedIn()) {
				vkHandler.VKLogOut();
				CheckLogIn();
			} else {
				vkHandler.VKLoginManual(CheckLogIn);
			}
		} else {
			dlgInfo.Show("str_info_internet_disconnect", false);
		}
	}
	
	void CheckLogIn()
	{
		if (vkHandler.IsLoggedIn()) {
			txtLogState.text = strLogOut;
			objBtnFriend.SetActive(true);
			// With no cached picture, this branch only requests user data and does not set the
			// icon or name.
			if (globalManager.ownUserVKData.texPic == null) {
				vkHandler.GetUserData();
			} else {
				SetTextureUserIcon(globalManager.ownUserVKData.texPic);
				SetUserName(globalManager.ownUserVKData.firstName, globalManager.ownUserVKData.lastName);
			}
		} else {
			SetLogOut();
		}

		// The settings dialog's social state is refreshed in both the logged-in and logged-out
		// cases.
		dlgSettings.UpdateStateSocial();
	}
	
	void SetLogOut()
	{
		txtLogState.text = strLogIn;
		imgUserIcon.sprite = null;
		txtUserFirstName.text = string.Empty;
		txtUserLastName.text = string.Empty;
		objBtnFriend.SetActive(false);
	}
	
	public void ShowFrendsList()
	{
		if (modelConnection.IsNetworkAvailable()) {
			objFriend.SetActive(true);
			objMain.SetActive(false);
			// The loading indicator stays on until GenerateFrendsList finishes building slots.
			objFriendsLoading.SetActive(true);
			vkHandler.GetInviteList();
		} else {
			dlgInfo.Show("str_info_internet_disconnect", false);
		}
	}
	
	public void HideFrendsList()
	{
		objFriend.SetActive(false);
		objMain.SetActive(true);
		
		// GetComponentsInChildren includes objContent itself and inactive children, so the name
		// check keeps the container and destroys the rest.
		Transform[] transforms = objContent.GetComponentsInChildren<Transform>(true);
		foreach (Transform child in transforms) {				
			if (child.gameObject.name != objContent.name) {
				Destroy(child.gameObject);
			}
		}
	}
	
	public void GenerateFrendsList()
	{
		int friends_list_length = globalManager.friendList.Length;
		RectTransform canvas_rect = objContent.GetComponent<RectTransform>();
		canvas_rect.sizeDelta = new Vector2(objContent.GetComponent<RectTransform>().sizeDelta.x, beginY + deltaY * friends_list_length);
		
		for (var i = 0; i < friends_list_length; i++) {
			
			GameObject current_slot = Instantiate(objSlotSample);
			current_slot.SetActive(true);
			current_slot.name = "obj_dialog_friend_number_" + i;
			// Passing false keeps the template's local scale and rotation under the content
			// object.
			current_slot.transform.SetParent(objContent.transform, false);
			current_slot.transform.localPosition = new Vector2(beginX, -beginY - deltaY * i);
			
			// Copied into a local because a for-loop variable is shared by all passes; without the
			// copy every invite button would use the final i.
			var current_info = globalManager.friendList[i];
			current_slot.transform.FindChild("btn_dialog_friends_invite").gameObject.GetComponent<Button>().onClick.AddListener(() => vkHandler.VKSInviteSendRequest(current_info.userId, strInvateText));
			
			current_slot.transform.FindChild("txt_dialog_friends_invite_name").gameObject.GetComponent<Text>().text = current_info.firstName + " " + current_info.lastName;
		}
		objFriendsLoading.SetActive(false);
	}
	
	public void SetTextureUserIcon(Texture2D tex)
	{   
		// Uses the lower-left 100 by 100 pixels of the texture, centered pivot.
		imgUserIcon.sprite = Sprite.Create(tex, new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f));
	}
	
	public void SetTextureIconFriends()
	{
		int friends_list_length = globalManager.friendList.Length;
		
		for (var i = 0; i < friends_list_length; i++) {
			if (globalManager.friendList[i].texPic != null) {
				// Slots are found by the names set in GenerateFrendsList. GameObject.Find sees
				// only active objects, so this does nothing useful once the list is hidden.
				// Friends without a texture are skipped.
				var _friend = GameObject.Find("obj_dialog_friend_number_" + i);
				var fi = globalManager.friendList[i];
				DebugTrace("obj = " + _friend + " URL = " + fi.urlPic + " texture = " + fi.texPic);
				var tr_child = _friend.transform.Find("spr_dialog_icon_user");
				DebugTrace("tr_child = " + tr_child);
				tr_child.gameObject.GetComponent<Image>().sprite = Sprite.Create(fi.texPic, new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f));
			}
		}
	}
	
	public void SetUserName(string first_name, string last_name)
	{
		txtUserFirstName.text = first_name;
		txtUserLastName.text = last_name;
	}

	public void JoinGame()
	{
		if (vkHandler.IsLoggedIn()) {
			// Asks for confirmation first; the join starts only from the info dialog's callback.
			// When not logged in, this only starts login, and the user must press again.
			dlgInfo.Show("str_vksetting_join_game", true, JoinGameBegin);
		} else {
			vkHandler.VKLoginManual(CheckLogIn);
		}
	}

	public void JoinVK()
	{
		if (vkHandler.IsLoggedIn()) {
			dlgInfo.Show("str_vksetting_join_vk", true, JoinVKBegin);
		} else {
			vkHandler.VKLoginManual(CheckLogIn);
		}
	}

	void JoinGameBegin()
	{
		vkHandler.VKGroupJoin("117890607");
	}
	
	void JoinVKBegin()
	{
		vkHandler.VKGroupJoin("78616012");
	}

	public void JoinEnd(int response)
	{
		// Only a response of 1 counts as success. The result message shows after the info dialog
		// has closed.
		if (response == 1) {
			dlgInfo.Hide(JoinSucces);
		} else {
			dlgInfo.Hide(JoinFail);
		}
	}
	
	void JoinSucces()
	{
		dlgInfo.Show("str_vksetting_join_succes", false);
	}
	
	void JoinFail()
	{
		dlgInfo.Show("str_vksetting_join_error", false);
	}

	void CheckTokenResponse()
	{
		// The flag is cleared first, so the forced logout and message happen once per token
		// response.
		if (globalManager.isTokenResponse) {
			globalManager.isTokenResponse = false;
			com.telrevik.vk.VKontakte.logout();
			CheckLogIn();
			dlgInfo.Show("str_vksetting_response", false);
		}
	}
}
