/*
 * Keeps the player's gold key total as a string in the save data. Reading treats a missing value
 * as 0, and ChangeCount adds a signed amount, then writes and returns the new total.
 */
using UnityEngine;

public class ModelGoldkey : MonoBehaviour {

	private LevelXmlParser levelData;

	// Use this for initialization
	void Start () {

		levelData = GameObject.Find("obj_global").GetComponent<LevelXmlParser>();
	}

	public int ChangeCount(int count)
	{
		int new_count = GetCount();
		new_count += count;

		levelData.UpdateValueSave("player_info", "goldkey_count", new_count.ToString());

		return new_count;
	}

	public int GetCount()
	{
		string str_count = levelData.GetValueFromSave("player_info", "goldkey_count");

		int count = 0;
		if(str_count != string.Empty)
		{
			count = int.Parse(str_count);
		}

		return count;
	}

}
