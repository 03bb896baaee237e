/*
 * Shows the collection panel only when the player's max level is above 2, and deactivates it
 * otherwise. UpdateState lights the sign object when ModelCollection reports a full item.
 */
using UnityEngine;

public class PanelCollection : MonoBehaviour
{
	[Header("GAMEOBJECT")]
	public GameObject objSing;

	private const int level_unlock = 2;
	private ModelCollection modelCollection;

	void Start ()
	{
		GameObject objGlobal = GameObject.Find ("obj_global");
		LevelXmlParser levelParser = objGlobal.GetComponent<LevelXmlParser>();
		if(levelParser.playerMaxLevel > level_unlock)
		{
			modelCollection = GameObject.Find ("model_collection").GetComponent<ModelCollection> ();
			UpdateState ();
		}
		else
		{
			this.gameObject.SetActive (false);
		}
	}

	public void UpdateState()
	{
		// Needs modelCollection, which Start assigns only when the panel is unlocked.
		if (modelCollection.IsHaveFullItem ()) {
			objSing.SetActive (true);
		} else {
			objSing.SetActive (false);
		}
	}
}
