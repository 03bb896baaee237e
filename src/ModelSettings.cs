/*
 * Holds the music, sound and replica switches, loaded from the settings section of the save
 * through ModelLevel with on as the default. Start reapplies each stored value through Change.
 * Change mutes or unmutes AudioSources under obj_sounds by tag and saves the value again; replica
 * is only stored and reported.
 */
using UnityEngine;

public class ModelSettings : MonoBehaviour {

	public const string musikName = "musik";
	public const string soundName = "sound";
	public const string replicaName = "replica";

	private ModelLevel modelLevel;
	private GameObject allSounds;

	private bool musikOn = true;
	private bool soundOn = true;
	private bool replicaOn = true;

	void Start () {

		// ModelLevel resolves its parser in Awake, which Unity runs before this Start.
		modelLevel = GameObject.Find("model_level").GetComponent<ModelLevel>();
		allSounds = GameObject.Find("obj_sounds");

		UpdateOn();

		Change(musikName, musikOn);             //init musik in true/false
		Change(soundName, soundOn);             //init sound in true/false
		Change(replicaName, replicaOn);         //init replica in true/false
	}

	//change musik on/off in settings
	public void Change(string category, bool is_on)
	{
		if(category == musikName || category == soundName)
		{
			AudioSource[] sounds = allSounds.GetComponentsInChildren<AudioSource>();
			foreach (AudioSource track in sounds)
			{
				// Only sources whose tag equals the category name, musik or sound, are affected.
				if(track.gameObject.tag == category)
				{
					track.mute = !is_on;
				}
			}
		}

		switch(category)
		{
			case musikName:
				musikOn = is_on;
				break; 
			case soundName:
				soundOn = is_on;
				break; 
			case replicaName:
				replicaOn = is_on;
				break; 
		}
		
		modelLevel.UpdateValue("settings", category, is_on);
	}

	public bool IsOn(string category)
	{
		if(category == musikName)
		{
			return musikOn;
		}
		if(category == soundName)
		{
			return soundOn;
		}
		if(category == replicaName)
		{
			return replicaOn;
		}
		// Unknown categories read as off.
		return false;
	}

	private void UpdateOn()
	{
		musikOn = modelLevel.GetValue("settings", musikName, true);             //init musik in true/false
		soundOn = modelLevel.GetValue("settings", soundName, true);             //init sound in true/false
		replicaOn = modelLevel.GetValue("settings", replicaName, true);         //init replica in true/false
	}
}
