/*
 * Shows the quest panel only when the player's max level is above 1, and deactivates it otherwise.
 * UpdateState lights the sign object while ModelQuest reports a new or completed quest.
 */
using UnityEngine;

public class PanelQuest : MonoBehaviour
{
	[Header("GAMEOBJECT")]
	public GameObject objSing;

	private const int level_unlock = 1;
	private ModelQuest modelQuest;

	void Start ()
	{
		GameObject objGlobal = GameObject.Find ("obj_global");
		LevelXmlParser levelParser = objGlobal.GetComponent<LevelXmlParser>();
		if(levelParser.playerMaxLevel > level_unlock)
		{
			this.modelQuest = GameObject.Find ("model_quest").GetComponent<ModelQuest> ();
			UpdateState ();
		}
		else
		{
			this.gameObject.SetActive (false);
		}
	}

	public void UpdateState()
	{
		if (modelQuest.IsHaveNew () || modelQuest.IsHaveCompleted()) {
			objSing.SetActive (true);
		} else {
			objSing.SetActive (false);
		}
	}
}
