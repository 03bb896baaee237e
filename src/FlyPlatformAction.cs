/*
 * A player touching the platform starts its descent animation; SetDownFly then counts quest
 * progress and hands the body to physics.
 */
using UnityEngine;

public class FlyPlatformAction : MonoBehaviour
{
	public Animator anmimatorCommon;
	public Rigidbody2D ownBody;
	private GameController gameController;

	void Start()
	{
		gameController = GameObject.Find("obj_common").GetComponent<GameController>();
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		string myTag = col.gameObject.tag;
		
		switch(myTag)
		{
		case "Player":
			anmimatorCommon.SetTrigger("set_down");
			break;
		}
	}

	public void SetDownFly()
	{
		gameController.QuestChangeProgress("bring_down_sand_platform");
		// Turning kinematic off lets gravity pull it down.
		ownBody.isKinematic = false;
	}
}
