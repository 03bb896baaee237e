/*
 * Reads numeric parameters from the logic configuration through the shared parser. Each overload
 * returns false with value 0 when the entry is absent or empty, and true with the parsed number
 * otherwise. A non-numeric value makes the parse throw.
 */
using UnityEngine;

public class ModelLogic : MonoBehaviour {

	private LevelXmlParser levelData;

	// Awake, so the parser is set before any other component's Start reads a parameter.
	void Awake () {

		levelData = GameObject.Find("obj_global").GetComponent<LevelXmlParser>();
	}


	public bool GetParameter(string category_name, string variable, out int value)
	{
		string str_value = levelData.GetValueFromLogic(category_name, variable);

		if(str_value != string.Empty)
		{
			value = int.Parse(str_value);
			return true;
		}
		else
		{
			value = 0;
			return false;
		}
	}

	public bool GetParameter(string category_name, string variable, out float value)
	{
		string str_value = levelData.GetValueFromLogic(category_name, variable);
		
		if(str_value != string.Empty)
		{
			value = float.Parse(str_value);
			return true;
		}
		else
		{
			value = 0;
			return false;
		}
	}
}
