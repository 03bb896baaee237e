/*
 * Runs a stored callback once when this trigger touches a GroundCollider-tagged object, then
 * clears the callback and deactivates the object.
 */
using UnityEngine;

public class CheckNotFitFoot : MonoBehaviour
{
	private System.Action funcRun;

	public void SetFunc (System.Action func)
	{
		funcRun = func;
	}

	void OnTriggerEnter2D (Collider2D col)
	{
		if (col.gameObject.tag == "GroundCollider" && funcRun != null) {
			funcRun ();
			funcRun = null;
			Disable ();
		}
	}

	void Disable ()
	{
		if (gameObject.activeSelf) {
			gameObject.SetActive (false);
		}
	}
}
