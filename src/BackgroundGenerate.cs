/*
 * Fills the background once at start: 40 copies each of two star prefabs, plus one moon picked at
 * random from moonList, are cloned as children of this object and scattered at random local
 * positions.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundGenerate : MonoBehaviour
{

	private const int skyStarsCount = 40;
	private const float skyStarsDeltaX = 20f;
	private const float skyStarsDeltaY = 9f;

	public GameObject prfSkyStar;
	public GameObject prfSkyStar2;

	public List<GameObject> moonList = new List<GameObject>();


	// Use this for initialization
	void Start ()
	{
		SkyStarsInit ();
	}

	void SkyStarsInit ()
	{
		for (int i = 0; i < skyStarsCount; i++) {
			CloneElement (prfSkyStar, -4, -skyStarsDeltaY, skyStarsDeltaX, skyStarsDeltaY);
			CloneElement (prfSkyStar2, -4, -skyStarsDeltaY, skyStarsDeltaX, skyStarsDeltaY);
		}

		// Integer Random.Range excludes the upper bound, so the index stays inside moonList, which
		// needs at least one entry.
		int randomMoonIndex = Random.Range (0, moonList.Count);
		CloneElement (moonList [randomMoonIndex], 0, -skyStarsDeltaY * 0.25f, 5, skyStarsDeltaY * 0.25f);
	}

	/// <summary>
	/// Parents with worldPositionStays false so the position is local to this object; x and y come
	/// from the given ranges, z is copied from the prefab.
	/// </summary>
	void CloneElement (GameObject obj_sample, float min_x = -4, float min_y = -4, float max_x = 4, float max_y = 4)
	{
		GameObject obj = Instantiate (obj_sample) as GameObject;
		obj.transform.SetParent (gameObject.transform, false);
		obj.transform.localPosition = new Vector3 (Random.Range (min_x, max_x), Random.Range (min_y, max_y), obj_sample.transform.localPosition.z);
	}
}
