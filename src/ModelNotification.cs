/*
 * Schedules a local notification after the given seconds, titled with the product name and with
 * text looked up by id. The parser is fetched again if Send runs before Start.
 */
using UnityEngine;

public class ModelNotification : MonoBehaviour {

	private GameXmlParser texts;

	// Use this for initialization
	void Start () {
		texts = GameObject.Find("obj_common").GetComponent<GameXmlParser>();
	}

	public void Send(string id, int seconds)
	{
		if(texts == null)
		{
			texts = GameObject.Find("obj_common").GetComponent<GameXmlParser>();
		}

		string txt = texts.GetRowText(id);
		LocalNotification.SendNotification(1, seconds, Application.productName, txt);
	}

}
