/*
 * Holds the player skins and effect textures. Start reads prices from the logic data and unlock
 * flags from the save through the LevelXmlParser on obj_global, then restores the saved skin and
 * effect. SetCurrentSkin picks one sprite list by name, and the SetSpr methods copy entries of
 * that list into SpriteRenderers found by child object name, so every skin list must keep the same
 * index layout. The Save methods persist unlocks and selections, and the getters expose prices,
 * unlock arrays and names.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class ChangeSkin : MonoBehaviour
{

	/// <summary>
	/// Loop bound for reading skin_unlock_ keys from skins_progress; it must not exceed the number
	/// of skins_params entries, which sizes the arrays.
	/// </summary>
	public int skinsCount;

	/// <summary>
	/// Indexed by position and read by SetImageIcon.
	/// </summary>
	public List<Sprite> allReviewIcons;

	/// <summary>
	/// Each skin list shares one layout: 0 hand_2, 1 hand_1_4, 2 foot_x_1, 3 foot_x_2, 4 hand_x_2,
	/// 5 hand_x_3, 6 body_3, 7 body_1, 8 head, 9 foot_2_3, 10 foot_1_3, 11 body_2, 12 extra sprite
	/// for metroid or tracer.
	/// </summary>
	public List<Sprite> allSprDefault;
	public List<Sprite> allSprDeadPool;
	public List<Sprite> allSprAvatar;
	public List<Sprite> allSprBomberman;
	public List<Sprite> allSprCaptainAmerica;
	public List<Sprite> allSprDrManhattan;
	public List<Sprite> allSprFlash;
	public List<Sprite> allSprGordonFreeman;
	public List<Sprite> allSprGreenlantern;
	public List<Sprite> allSprIronman;
	public List<Sprite> allSprMarty;
	public List<Sprite> allSprMegaman;
	public List<Sprite> allSprMetroid;
	public List<Sprite> allSprNaruto;
	public List<Sprite> allSprPredator;
	public List<Sprite> allSprRafael;
	public List<Sprite> allSprReptile;
	public List<Sprite> allSprRobocop;
	public List<Sprite> allSprRocky;
	public List<Sprite> allSprRuy;
	public List<Sprite> allSprSailormoon;
	public List<Sprite> allSprScorpion;
	public List<Sprite> allSprSpok;
	public List<Sprite> allSprStormtrooper;
	public List<Sprite> allSprSubzero;
	public List<Sprite> allSprTerminator;
	public List<Sprite> allSprTommyVersetti;
	public List<Sprite> allSprTracer;
	public List<Sprite> allSprWalterWhite;
	public List<Sprite> allSprWitcher;
	public List<Sprite> allSprSuit;
	public List<Sprite> allSprPapyrus;

	/// <summary>
	/// Loop bound for reading effect unlock flags; the effect arrays themselves are sized from
	/// skins_params.
	/// </summary>
	public int fxCount;
	/// <summary>
	/// SetFX swaps this shared material's mainTexture, so every renderer using it changes at once.
	/// </summary>
	public Material matFx;
	public List<Texture> allTexturesFx;

	/// <summary>
	/// Starts as allSprDefault and is replaced by SetCurrentSkin.
	/// </summary>
	private List<Sprite> currentSprList;
	private int currentFxIndex;

	/// <summary>
	/// Returned by GetAllSkinsName; every name except default matches a case in SetCurrentSkin.
	/// </summary>
	private string[] allSkinsName = new string[]{ "default", "avatar", "bomberman", "captain_america", "deadpool", "dr_manhattan",
		"flash", "gordon_freeman", "greenlantern", "ironman", "marty", "megaman", "metroid", "naruto", "predator", "rafael",  "reptile",
		"robocop", "rocky", "ruy", "sailormoon", "scorpion", "spok", "stormtrooper", "subzero", "terminator", "tommy_versetti", "tracer",
		"walter_white", "witcher", "suit", "papyrus"};
	private string currentSkinName = "default";

	private LevelXmlParser levelData;
	/// <summary>
	/// Indexed from 0 while the save and logic keys count from 1, so index 0 pairs with skin_1.
	/// </summary>
	private int[] allPrice;
	private bool[] allUnlock;

	private int[] allPriceFx;
	private bool[] allUnlockFx;


	void Start ()
	{
		currentSprList = allSprDefault;

		levelData = GameObject.Find ("obj_global").GetComponent<LevelXmlParser> ();

		Dictionary<string, string> mainSave = levelData.GetCoupleFromSave ("skins_progress");
		Dictionary<string, string> fxSave = levelData.GetCoupleFromSave ("skins_progress_fx");
		Dictionary<string, string> mainLogic = levelData.GetCoupleFromLogic ("skins_params");

		// Sized by the entry count of skins_params, so only keys skin_1 up to that count are read.
		allPrice = new int[mainLogic.Count];
		allUnlock = new bool[mainLogic.Count];

		allPriceFx = new int[mainLogic.Count];
		allUnlockFx = new bool[mainLogic.Count];

		string strValue = string.Empty;

		// A value such as "price = 100, price_fx = 50" loses its spaces, splits on commas, then on
		// '=', giving allPrice[i] = 100 and allPriceFx[i] = 50; unknown keys are ignored and
		// missing ones stay 0.
		char[] firstSymbol = new char[]{ ',' };
		char[] secondSymbol = new char[]{ '=' };
		for (int i = 0; i < mainLogic.Count; i++) {
			if (mainLogic.TryGetValue ("skin_" + (i + 1), out strValue)) {
				strValue = strValue.Replace (" ", string.Empty);
				string[] arrParams = strValue.Split (firstSymbol);
				for (int j = 0; j < arrParams.Length; j++) {
					string[] arrValue = arrParams [j].Split (secondSymbol);
					switch (arrValue [0]) {
					case "price":
						allPrice [i] = int.Parse (arrValue [1]);
						break;
					case "price_fx":
						allPriceFx [i] = int.Parse (arrValue [1]);
						break;
					}
				}
			}
		}

		// Flags absent from the save stay false; bool.Parse reads the "True" text that SaveUnlock
		// writes.
		for (int i = 0; i < skinsCount; i++) {
			if (mainSave.TryGetValue ("skin_unlock_" + (i + 1), out strValue)) {
				allUnlock [i] = bool.Parse (strValue);
			}
		}

		for (int i = 0; i < fxCount; i++) {
			if (fxSave.TryGetValue ("skin_unlock_" + (i + 1), out strValue)) {
				allUnlockFx [i] = bool.Parse (strValue);
			}
		}

		// Index 0, the first skin and the first effect, counts as unlocked whatever the save
		// holds.
		allUnlock [0] = true;
		allUnlockFx [0] = true;

		// An empty saved name falls back to default before the sprite list is chosen.
		currentSkinName = levelData.GetValueFromSave ("player_info", "current_skin_name");
		if (currentSkinName == string.Empty) {
			currentSkinName = "default";
		}
		SetCurrentSkin (currentSkinName);

		// An empty value means no effect was saved, so effect 0 is used; otherwise the text must
		// parse as an int within allTexturesFx.
		string curFxIndex = levelData.GetValueFromSave ("player_info", "current_fx_index");
		if (curFxIndex == string.Empty) {
			currentFxIndex = 0;
		} else {
			currentFxIndex = int.Parse (curFxIndex);
		}
		SetFX (currentFxIndex);
	}

	/// <summary>
	/// Changes only runtime state and saves nothing; an unknown name is still stored in
	/// currentSkinName but selects the default list.
	/// </summary>
	public void SetCurrentSkin (string name)
	{
		currentSkinName = name;
		switch (name) {
		case "avatar":
			currentSprList = allSprAvatar;
			break;
		case "bomberman":
			currentSprList = allSprBomberman;
			break;
		case "captain_america":
			currentSprList = allSprCaptainAmerica;
			break;
		case "deadpool":
			currentSprList = allSprDeadPool;
			break;
		case "dr_manhattan":
			currentSprList = allSprDrManhattan;
			break;
		case "flash":
			currentSprList = allSprFlash;
			break;
		case "gordon_freeman":
			currentSprList = allSprGordonFreeman;
			break;
		case "greenlantern":
			currentSprList = allSprGreenlantern;
			break;
		case "ironman":
			currentSprList = allSprIronman;
			break;
		case "marty":
			currentSprList = allSprMarty;
			break;
		case "megaman":
			currentSprList = allSprMegaman;
			break;
		case "metroid":
			currentSprList = allSprMetroid;
			break;
		case "naruto":
			currentSprList = allSprNaruto;
			break;
		case "predator":
			currentSprList = allSprPredator;
			break;
		case "rafael":
			currentSprList = allSprRafael;
			break;
		case "reptile":
			currentSprList = allSprReptile;
			break;
		case "robocop":
			currentSprList = allSprRobocop;
			break;
		case "rocky":
			currentSprList = allSprRocky;
			break;
		case "ruy":
			currentSprList = allSprRuy;
			break;
		case "sailormoon":
			currentSprList = allSprSailormoon;
			break;
		case "scorpion":
			currentSprList = allSprScorpion;
			break;
		case "spok":
			currentSprList = allSprSpok;
			break;
		case "stormtrooper":
			currentSprList = allSprStormtrooper;
			break;
		case "subzero":
			currentSprList = allSprSubzero;
			break;
		case "terminator":
			currentSprList = allSprTerminator;
			break;
		case "tommy_versetti":
			currentSprList = allSprTommyVersetti;
			break;
		case "tracer":
			currentSprList = allSprTracer;
			break;
		case "walter_white":
			currentSprList = allSprWalterWhite;
			break;
		case "witcher":
			currentSprList = allSprWitcher;
			break;
		case "suit":
			currentSprList = allSprSuit;
			break;
		case "papyrus":
			currentSprList = allSprPapyrus;
			break;
		default:
			currentSprList = allSprDefault;
			break;
		}
	}


	/// <summary>
	/// The index must lie within allTexturesFx; like SetCurrentSkin, this saves nothing.
	/// </summary>
	public void SetFX (int index)
	{
		matFx.mainTexture = allTexturesFx [index];
		currentFxIndex = index;
	}


	/// <summary>
	/// Sets the in-memory flag before writing the save, so GetAllUnlocked reflects it at once;
	/// index 0 writes skin_unlock_1.
	/// </summary>
	public void SaveUnlock (int index)
	{
		allUnlock [index] = true;
		levelData.UpdateValueSave ("skin_unlock_" + (index + 1), "skins_progress", true.ToString ());
	}

	public void SaveUnlockFx (int index)
	{
		allUnlockFx [index] = true;
		levelData.UpdateValueSave ("skin_unlock_" + (index + 1), "skins_progress_fx", true.ToString ());
	}

	public void SaveCurSkinName (string name)
	{
		levelData.UpdateValueSave ("player_info", "current_skin_name", name);
	}

	public void SaveCurFxNumber (int index)
	{
		levelData.UpdateValueSave ("player_info", "current_fx_index", index.ToString ());
	}


	public string GetCurSkinName ()
	{
		return currentSkinName;
	}

	public int GetCurFxIndex ()
	{
		return currentFxIndex;
	}


	public int GetPrice (int index)
	{
		return allPrice [index];
	}

	public int GetPriceFx (int index)
	{
		return allPriceFx [index];
	}

	/// <summary>
	/// Returns the live array, so later SaveUnlock calls show up in it and callers can change it.
	/// </summary>
	public bool[] GetAllUnlocked ()
	{
		return allUnlock;
	}

	public bool[] GetAllUnlockedFx ()
	{
		return allUnlockFx;
	}


	public List<Texture> GetFxList ()
	{
		return allTexturesFx;
	}


	public string[] GetAllSkinsName ()
	{
		return allSkinsName;
	}


	/// <summary>
	/// The true argument includes inactive children; renderers are matched by object name, and any
	/// name not listed keeps its sprite. hand_1_3 takes entry 12 for metroid, so that skin's list
	/// needs at least 13 sprites.
	/// </summary>
	public void SetSprHands (GameObject root)
	{
		SpriteRenderer[] allChildrenSpr = root.GetComponentsInChildren<SpriteRenderer> (true);

		for (int i = 0; i < allChildrenSpr.Length; i++) {
			switch (allChildrenSpr [i].gameObject.name) {
			case "hand_1_2":
				allChildrenSpr [i].sprite = currentSprList [4];
				break;
			case "hand_1_3":
				if (currentSkinName == "metroid") {
					allChildrenSpr [i].sprite = currentSprList [12];
				} else {
					allChildrenSpr [i].sprite = currentSprList [5];
				}
				break;
			case "hand_1_4":
				allChildrenSpr [i].sprite = currentSprList [1];
				break;			
			case "hand_2_2":
				allChildrenSpr [i].sprite = currentSprList [4];
				break;
			case "hand_2_3":
				allChildrenSpr [i].sprite = currentSprList [5];
				break;
			case "hand_2":
				allChildrenSpr [i].sprite = currentSprList [0];
				break;
			}
		}
	}

	/// <summary>
	/// foot_2_1 takes entry 12 for tracer, so that list also needs 13 sprites; the other feet use
	/// entries 2, 3, 9 and 10.
	/// </summary>
	public void SetSprFoots (GameObject root)
	{
		SpriteRenderer[] allChildrenSpr = root.GetComponentsInChildren<SpriteRenderer> (true);

		for (int i = 0; i < allChildrenSpr.Length; i++) {
			switch (allChildrenSpr [i].gameObject.name) {
			case "foot_1_1":
				allChildrenSpr [i].sprite = currentSprList [2];
				break;
			case "foot_1_2":
				allChildrenSpr [i].sprite = currentSprList [3];
				break;
			case "foot_1_3":
				allChildrenSpr [i].sprite = currentSprList [10];
				break;
			case "foot_2_1":
				if (currentSkinName == "tracer") {
					allChildrenSpr [i].sprite = currentSprList [12];
				} else {
					allChildrenSpr [i].sprite = currentSprList [2];
				}
				break;
			case "foot_2_2":
				allChildrenSpr [i].sprite = currentSprList [3];
				break;
			case "foot_2_3":
				allChildrenSpr [i].sprite = currentSprList [9];
				break;
			}
		}
	}

	public void SetSprBody (GameObject root)
	{
		SpriteRenderer[] allChildrenSpr = root.GetComponentsInChildren<SpriteRenderer> (true);

		for (int i = 0; i < allChildrenSpr.Length; i++) {
			switch (allChildrenSpr [i].gameObject.name) {
			case "body_1":
				allChildrenSpr [i].sprite = currentSprList [7];
				break;
			case "body_2":
				allChildrenSpr [i].sprite = currentSprList [11];
				break;
			case "body_3":
				allChildrenSpr [i].sprite = currentSprList [6];
				break;
			}
		}
	}

	/// <summary>
	/// The head takes entry 8, then the hand, foot and body groups are set from their roots; the
	/// paths are fixed, and a missing child makes Transform.Find return null and the next call
	/// fail.
	/// </summary>
	public void SetSprPlayer (GameObject root)
	{
		SpriteRenderer headSpr = root.transform.Find ("player_center/skull/head").GetComponent<SpriteRenderer> ();
		headSpr.sprite = currentSprList [8];

		GameObject handsRoot = root.transform.Find ("player_center/spine/ribs/hands").gameObject;
		GameObject footsRoot = root.transform.Find ("player_center/spine/ribs/foots").gameObject;
		GameObject bodysRoot = root.transform.Find ("player_center/spine/ribs/bodys").gameObject;
		SetSprHands (handsRoot);
		SetSprFoots (footsRoot);
		SetSprBody (bodysRoot);
	}

	/// <summary>
	/// SetNativeSize resizes the Image to the new sprite's pixel size.
	/// </summary>
	public void SetImageIcon (int index, GameObject root)
	{
		Image img = root.GetComponent<Image> ();
		img.sprite = allReviewIcons [index];
		img.SetNativeSize ();
	}
}
