/*
 * Black full-screen UI cover: Start paints it black and centres it vertically; Show calls Lock and
 * sets the hide animation flag, and Stop calls Unlock and deactivates the object.
 */
using UnityEngine;

public class BlackoutManager : MonoBehaviour
{
		
	private Locking objLock;

	void Start ()
	{
		gameObject.GetComponent<UnityEngine.UI.Image> ().color = Color.black;
		gameObject.GetComponent<RectTransform> ().localPosition = new Vector2 (gameObject.GetComponent<RectTransform> ().localPosition.x, 0);
		objLock = gameObject.GetComponent<Locking> ();
		Debug.Log (objLock);
	}

	public void Show ()
	{
		objLock.Lock ();
		gameObject.GetComponent<Animator> ().SetBool ("hide", true);
	}

	public void Stop ()
	{
		objLock.Unlock ();
		gameObject.SetActive (false);
	}
}
