/*
 * Opens a fixed store page address through Application.OpenURL when GoMoreGames is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelMoreGames : MonoBehaviour
{

	void Start () 
	{
		
	}
		
	public void GoMoreGames()
	{
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=Example%20Studio");
	}
}
