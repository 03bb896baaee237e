/*
 * Forwards the end of the head's bite and drop to DogCollision.
 */
using UnityEngine;

public class DogHeadAction : MonoBehaviour
{
	public DogCollision dogCol;
	
	void EndBite()
	{
		dogCol.GetItem();
	}
	
	void EndDrop()
	{
		dogCol.DropItem();
	}
}
