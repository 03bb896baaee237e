/*
 * Turns the platform into a breakable faller: SetFly starts the fall, swaps the polygon collider
 * for the circle and arms destruction, and the next trigger contact spawns a short-lived crash
 * effect and removes the platform.
 */
using UnityEngine;

public class PlyPlatformDownCollision : MonoBehaviour
{
	public FlyPlatformAction flAction;
	public GameObject groundCrash;
	[SerializeField]
	private PolygonCollider2D colPoly;
	[SerializeField]
	private CircleCollider2D colCircle;
	private bool throwDestroy;

	void OnTriggerEnter2D(Collider2D col)
	{
		if(throwDestroy)
		{
			// Uses the platform's x and y but the prefab's own z.
			Vector3 posGround = new Vector3(gameObject.transform.position.x,
	                                	 gameObject.transform.position.y,
	                                    groundCrash.transform.position.z);
			Quaternion rotGround = gameObject.transform.rotation;
			GameObject objCurGround = Instantiate(groundCrash, posGround, rotGround) as GameObject;
			Destroy(objCurGround, 0.5f);
			Destroy(gameObject);
		}
	}

	private void SetFly()
	{
		flAction.SetDownFly();
		colPoly.enabled = false;
		colCircle.enabled = true;
		throwDestroy = true;
	}
}
