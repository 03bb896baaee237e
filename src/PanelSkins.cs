/*
 * Deactivates the skins panel at start while the player's max level is below 5, so level 5 itself
 * unlocks it.
 */
using UnityEngine;

public class PanelSkins : MonoBehaviour
{
	private const int level_unlock = 5;
	void Start () 
	{
		GameObject objGlobal = GameObject.Find ("obj_global");
		LevelXmlParser levelParser = objGlobal.GetComponent<LevelXmlParser>();
		if(levelParser.playerMaxLevel < level_unlock)
		{
			this.gameObject.SetActive (false);
		}
	}
}
