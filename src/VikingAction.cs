/*
 * Makes a viking face the player and knock them back when its strike lands. Touching the player
 * only starts the damage animation; SetDamage then checks the strike box and, on a hit, blocks
 * input, throws the player away and restores input shortly after.
 */
using UnityEngine;
using MainConsts;

public class VikingAction : MonoBehaviour
{
	public GameObject objDamagePlace;
	[SerializeField]
	private Animator ownAnimator;
	private GameObject objPlayer;
	private PlayerController playerController;
	private float offset_x;
	private float offset_y;

	void Start()
	{
		playerController = GameObject.Find("obj_common").GetComponent<PlayerController>();
		objPlayer = GameObject.Find("player");
		// Half the damage box size, used to build the overlap area around the box's position.
		offset_x = objDamagePlace.GetComponent<BoxCollider2D>().size.x / 2;
		offset_y = objDamagePlace.GetComponent<BoxCollider2D>().size.y / 2;
	}

	void Update()
	{
		// Scale x is 1 when the viking is right of the player and -1 otherwise.
		if(gameObject.transform.position.x - objPlayer.transform.position.x > 0)
		{
			gameObject.transform.localScale = new Vector2(1, 1);
		}
		else
		{
			gameObject.transform.localScale = new Vector2(-1, 1);
		}
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		string myTag = col.tag;
		
		switch(myTag)
		{
		case "Player":
			ownAnimator.SetTrigger("damage");
			break;
		}
	}

	public void SetDamage()
	{
		bool needDamage = false;
		Collider2D[] objects = Physics2D.OverlapAreaAll(new Vector2(objDamagePlace.transform.position.x - offset_x, objDamagePlace.transform.position.y - offset_y),
		                                                new Vector2(objDamagePlace.transform.position.x + offset_x, objDamagePlace.transform.position.y + offset_y));
		for(int i = 0; i < objects.Length; i++)
		{
			if(objects[i].tag == "Player")
			{
				needDamage = true;
				break;
			}
		}

		if(needDamage)
		{
			playerController.SetInputControl(false);
			// Pushes the player away from the viking: at scale 1, with the player to the left, the
			// x force is negative.
			float forceX = -Consts.vikingDamageForceX * gameObject.transform.localScale.x;
			float forceY = Consts.vikingDamageForceY;
			// Zeroing velocity first keeps the knockback the same whatever the player was doing.
			objPlayer.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
			objPlayer.GetComponent<Rigidbody2D>().AddForce(new Vector2(forceX, forceY));
			// Called by name after 0.3 s, so renaming SetAllowInput breaks this.
			Invoke("SetAllowInput", 0.3f);
		}
	}
	
	private void SetAllowInput()
	{
		playerController.SetNeedInputControl();
	}
}
