/*
 * Ground probe: Start records half the BoxCollider2D size and disables the collider, and
 * IsGrounded returns true when a non-trigger collider not tagged Player overlaps that box.
 */
using UnityEngine;

public class CheckGround : MonoBehaviour
{

	private float offset_x;
	private float offset_y;

	void Start ()
	{				
		offset_x = gameObject.GetComponent<BoxCollider2D> ().size.x / 2;
		offset_y = gameObject.GetComponent<BoxCollider2D> ().size.y / 2;
		gameObject.GetComponent<BoxCollider2D> ().enabled = false;		
	}	

	public bool IsGrounded ()
	{			
		// The box is axis-aligned around the position and uses the collider's raw size, ignoring
		// rotation and scale.
		Collider2D[] collider2D = Physics2D.OverlapAreaAll (new Vector2 (gameObject.transform.position.x - offset_x, gameObject.transform.position.y - offset_y),
                              new Vector2 (gameObject.transform.position.x + offset_x, gameObject.transform.position.y + offset_y));
		for (int i = 0; i < collider2D.Length; i++) {
			if (!collider2D [i].isTrigger && collider2D [i].tag != "Player") {
				return true;					
			}	
		}
		return false;
	}
}
