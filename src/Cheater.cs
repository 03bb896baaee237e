/*
 * Debug panel that toggles its button set, opens the win dialog with a star count, adds gold keys,
 * and rewrites the player's max level and world unlock flag before loading the loading scene.
 * Start toggles the buttons off, because isShown starts true, and hides the win buttons in the
 * menu scene and the section buttons anywhere else.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MainConsts;

public class Cheater : MonoBehaviour
{	
	public GameObject objButtons;
	public GameObject objButtonsWins;
	public GameObject objButtonsSection;

	private bool isShown = true;

	private ModelGoldkey modelGoldkey;
	private ModelLevel modelLevel;
	private Menu objMenu;

	private GameObject pnlGoldKey;

	void Start ()
	{
		pnlGoldKey = GameObject.Find ("int_panel_goldkey");
		modelGoldkey = GameObject.Find ("model_goldkey").GetComponent<ModelGoldkey> ();
		modelLevel = GameObject.Find ("model_level").GetComponent<ModelLevel> ();
		objMenu = GameObject.Find ("obj_common").GetComponent<Menu> ();
		gameObject.GetComponent<RectTransform> ().localPosition = new Vector2 (gameObject.GetComponent<RectTransform> ().localPosition.x, 0);
		ButtonsSort ();
		Show ();
	}

	public void Show ()
	{
		if (!isShown) {
			objButtons.SetActive (true);
			isShown = true;
		} else {
			objButtons.SetActive (false);
			isShown = false;
		}
	}

	public void WinLevel (int count_stars)
	{
		GameObject.Find ("dlg_win").GetComponent<DialogWin> ().Show (count_stars);
		Show ();
	}

	public void AddGoldKey (int count)
	{
		// ChangeCount returns the new total, which the panel then displays.
		int value = modelGoldkey.ChangeCount (count);
		pnlGoldKey.GetComponent<PanelGoldkey> ().UpdateCount (value);
	}

	public void UnlockSection ()
	{
		int maxLevel = objMenu.levelData.playerMaxLevel;
		int allLevels = Consts.maxLevel;

		//** Узнать, какую секцию открыть 
		int count_15 = (maxLevel - 1) / 15 + 1;
		// With 15 levels per section, maxLevel 20 gives count_15 = 2, targetLevel 31 and
		// targetSection 3, the first level of the next section; past Consts.maxLevel the level is
		// capped and the section goes back by one.
		int targetLevel = count_15 * 15 + 1;
		int targetSection = count_15 + 1;

		if (targetLevel > allLevels) {
			targetLevel = allLevels;
			targetSection--;
		}

		// Both the menu's in-memory value and modelLevel are updated before the loading scene is
		// loaded.
		objMenu.levelData.playerMaxLevel = targetLevel;
		modelLevel.UpdateValue ("player_info", "max_level", targetLevel);
		modelLevel.UpdateValue ("world" + targetSection, "world_unlock", true);
		SceneManager.LoadScene ("loading");
	}

	private void UnlockLevel (int number_level, bool unlock_world)
	{
		int allLevels = Consts.maxLevel;

		//** Узнать, какую секцию открыть 
		int targetLevel = number_level;
		// Here the section is the one holding number_level, so level 31 gives section 3;
		// unlock_world can also write false to that world.
		int count_15 = (targetLevel - 1) / 15 + 1;
		int targetSection = count_15;

		if (targetLevel > allLevels) {
			targetLevel = allLevels;
			targetSection--;
		}

		objMenu.levelData.playerMaxLevel = targetLevel;
		modelLevel.UpdateValue ("player_info", "max_level", targetLevel);
		modelLevel.UpdateValue ("world" + targetSection, "world_unlock", unlock_world);
		SceneManager.LoadScene ("loading");
	}

	public void UnlockBeforeLevel (int number_level)
	{
		UnlockLevel (number_level, false);
	}

	public void UnlockBeforeLevelWithUnlockWorld (int number_level)
	{
		UnlockLevel (number_level, true);
	}

	private void ButtonsSort ()
	{
		if (SceneManager.GetActiveScene ().name == "menu") {
			objButtonsWins.SetActive (false);
		} else {
			objButtonsSection.SetActive (false);
		}
	}
}
