using UnityEngine;

/// <summary>
/// Typed access to saved values. An empty string means missing and gives the default. Malformed
/// text makes Parse throw FormatException.
/// </summary>
public class ModelLevel : MonoBehaviour {

	private LevelXmlParser levelData;


	// Use this for initialization
	void Awake () {

		levelData = GameObject.Find("obj_global").GetComponent<LevelXmlParser>();
	}

	//return value of variable in level with bool type
	public bool GetValue(string level_name, string variable, bool default_value)
	{
		string data_value = levelData.GetValueFromSave(level_name, variable);
		
		bool value = default_value;
		if(data_value != string.Empty)
		{
			value = bool.Parse(data_value);
		}
		
		return value;
	}

	//return value of variable in level with int type
	public int GetValue(string level_name, string variable, int default_value)
	{
		string data_value = levelData.GetValueFromSave(level_name, variable);
		
		int value = default_value;
		if(data_value != string.Empty)
		{
			value = int.Parse(data_value);
		}
		
		return value;
	}

	//return value of variable in level with float type
	public float GetValue(string level_name, string variable, float default_value)
	{
		string data_value = levelData.GetValueFromSave(level_name, variable);
		
		float value = default_value;
		if(data_value != string.Empty)
		{
			// float and double Parse and ToString both use the current culture, so the decimal
			// separator written is the one read back on the same device.
			value = float.Parse(data_value);
		}
		
		return value;
	}

	//return value of variable in level with double type
	public double GetValue(string level_name, string variable, double default_value, bool is_double = true)
	{
		string data_value = levelData.GetValueFromSave(level_name, variable);
		
		double value = default_value;
		if(data_value != string.Empty)
		{
			value = double.Parse(data_value);
		}
		
		return value;
	}

	//return value of variable in level with string type
	public string GetValue(string level_name, string variable, string default_value)
	{
		string value = levelData.GetValueFromSave(level_name, variable);
		
		// A stored empty string can't be told apart from a missing key, so both return
		// default_value.
		if(value == string.Empty)
		{
			value = default_value;
		}
		
		return value;
	}

	//update value of variable in category
	public void UpdateValue(string level_name, string variable, bool value)
	{
		// Writes "True"/"False", which the bool GetValue reads back.
		levelData.UpdateValueSave(level_name, variable, value.ToString());
	}

	//update value of variable in category
	public void UpdateValue(string level_name, string variable, int value)
	{
		levelData.UpdateValueSave(level_name, variable, value.ToString());
	}

	//update value of variable in category
	public void UpdateValue(string level_name, string variable, float value)
	{
		levelData.UpdateValueSave(level_name, variable, value.ToString());
	}

	//update value of variable in category
	public void UpdateValue(string level_name, string variable, string value)
	{
		levelData.UpdateValueSave(level_name, variable, value);
	}

}
