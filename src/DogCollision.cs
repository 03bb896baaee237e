/*
 * Lets the dog snatch a body part from the player and later leave it as a pickup. Touching the
 * player picks the part and starts the bite; GetItem and DropItem, reached through DogHeadAction,
 * make the dog run off with it and then drop it, while fences turn the dog or end the bite.
 */
using UnityEngine;

public class DogCollision : MonoBehaviour
{
	public DogAction dogAction;
	public Animator anmimatorHead;
	public Animator anmimatorLegs;
	private PlayerController playerController;
	private GameController gameController;
	private int numberWish;
	private bool itemTacked;
	
	void Start()
	{
		playerController = GameObject.Find("obj_common").GetComponent<PlayerController>();
		gameController = GameObject.Find("obj_common").GetComponent<GameController>();
	}
		
	void OnTriggerEnter2D(Collider2D col)
    {
        string myTag = col.tag;
        switch (myTag)
        {
            case "DogFence":
				// While carrying, a fence ends the bite state instead of turning; the turn happens
				// later in DropItem.
				if(itemTacked)
				{
					anmimatorHead.SetBool("bite", false);
				}
				else
				{
					dogAction.Flip();
				}
                break;
            case "Player":
				if(!itemTacked)
				{
					PresencePartsBody buffAllow = playerController.GetAllowed();
					// Parts are checked in the order feet, hands, wings, trunk, so a player with
					// both feet and hands loses the feet (3).
					if(buffAllow.Foots)
					{
						numberWish = 3;
					}
					else if(buffAllow.Hands)
					{
						numberWish = 2;
					}
					else if(buffAllow.Wings)
					{
						numberWish = 6;
					}
                    else if (buffAllow.Trunk)
                    {
                        numberWish = 1;
                    }
					else
					{
						numberWish = -1;
					}
					
					if(numberWish != -1)
					{
						anmimatorHead.SetBool("bite", true);
						itemTacked = true;
					}
				}
                break;
        }
    }

	public void GetItem()
	{
		dogAction.Flip();
        dogAction.SetRunSpeed();
        anmimatorLegs.SetBool("state_run", true);
		playerController.PripertyOnePartRemove(numberWish);
	}
	
	public void DropItem()
	{
        gameController.CloneInventary(numberWish, gameObject.transform.position.x, gameObject.transform.position.y);
        itemTacked = false;
        dogAction.Flip();
        dogAction.SetWalkSpeed();
        anmimatorLegs.SetBool("state_run", false);
	}
}
