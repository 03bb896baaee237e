/*
 * Keeps cross-scene game state: the selected and unlocked levels, ad flags, VK user data and a
 * list of completed tutorials. Start registers a callback that records that a VK token response
 * arrived.
 */
using UnityEngine;
using System.Collections.Generic;
using com.telrevik.vk;

public class GlobalManager : MonoBehaviour {
	public string sceneLoad 		= "menu";
	public int selectLevel 			= 0;

	public int unlockLevel 			= 0;
	public int freeRewardCounter = 0;
	public bool allowShowInterstitial = true;
	public bool needShowInterstitial = false;
	public bool isRemoveBanner = false;
	public bool isTutorialLevelsCompleted = false;

	public FriendInfo ownUserVKData;
	public FriendInfo[] friendList;

	public bool isTokenResponse;

	private List<string> tutorialList = new List<string>();
	public void Start() {
		VKontakte.SetResponseToken (VKTokenResponse);
	}

	public void Awake() {
		DontDestroyOnLoad (this);

		// The first instance survives scene loads. Any later copy sees more than one instance of
		// its type and destroys its own GameObject.
		if (FindObjectsOfType (GetType ()).Length > 1) {
			Destroy (gameObject);
		}
	}

	public bool TutorialIsDone(string name) {

		for (int i = 0; i < tutorialList.Count; i++) {
			if (tutorialList [i] == name)
				return true;
		}

		return false;
	}

	public void TutorialAdd(string name) {

		// Keeps tutorial names unique in the list.
		if (!TutorialIsDone(name))
			tutorialList.Add (name);
	}

	/// <summary>
	/// The argument is ignored; only the arrival of the response is recorded.
	/// </summary>
	private void VKTokenResponse(string name) {
		isTokenResponse = true;
	}

}
