/*
 * On-screen trace log kept as a single instance across scene loads: Trace shifts ten lines up,
 * dropping the oldest, and OnGUI draws them in yellow 30 pixels apart.
 */
using UnityEngine;

public class DebugBones : MonoBehaviour
{
	private string[] textsGUI = new string[10];
	private int interval = 30;

	public void Awake ()
	{
		DontDestroyOnLoad (this);
		// A later copy finds more than one instance and destroys its own object.
		if (FindObjectsOfType (GetType ()).Length > 1) {
			Destroy (gameObject);
		}
	}

	void Start ()
	{		
		for (int i = 0; i < textsGUI.GetLength (0); i++) {
			textsGUI [i] = string.Empty;
		}
	}

	void OnGUI ()
	{
		GUI.color = Color.yellow;
		for (int i = 0; i < textsGUI.GetLength (0); i++) {
			GUI.Label (new Rect (5, i * interval, Screen.width - 30, 50), textsGUI [i]);
		}
	}

	public void Trace (string message)
	{
		for (int i = 0; i < textsGUI.GetLength (0) - 1; i++) {
			textsGUI [i] = textsGUI [i + 1];
		}
		textsGUI [textsGUI.GetLength (0) - 1] = message;
	}

}
