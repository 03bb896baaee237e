/*
 * Lets a wall take a wished-for body part or item and report the quest step. When the player or an
 * item enters, a match remembers the object and starts the get_item animation, and otherwise the
 * player is shown the wish; GetItem then removes the part or destroys the item and marks the hint
 * done.
 */
using UnityEngine;

public class WallActions : MonoBehaviour
{
	[SerializeField]
	private Animator anmimatorCommon;
    public Sprite sprWish;
    public int numberWish;
    public SpriteRenderer sprRendNeed;
	private PlayerController playerController;
	private GameController gameController;
    private GameObject curItem;
    private PanelHint pnlHint;
    
    void Start()
    {
		playerController = GameObject.Find("obj_common").GetComponent<PlayerController>();
		gameController = GameObject.Find("obj_common").GetComponent<GameController>();
        pnlHint = GameObject.Find("int_panel_hint").GetComponent<PanelHint>();
        sprRendNeed.sprite = sprWish;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        string myTag = col.gameObject.tag;
        if(myTag == "Player")
        {
            PresencePartsBody buffAllow = playerController.GetAllowed();
            // Wish numbers 1 to 3 match trunk, hands and feet; 4 and 5 match the held item number.
            if((numberWish == 1 && buffAllow.Trunk)
                || (numberWish == 2 && buffAllow.Hands)
                || (numberWish == 3 && buffAllow.Foots)
                || (numberWish == 4 && buffAllow.Item == 4)
                || (numberWish == 5 && buffAllow.Item == 5) )
            {
                curItem = col.gameObject;
                anmimatorCommon.SetTrigger("get_item");
            }
            else
            {
                anmimatorCommon.SetBool("show_wish", true);
            }
        }
        else if(myTag.Contains("Item"))
        {
            // Strips Item from the tag, so Item4 becomes 4 and matches numberWish 4.
            string strNember = myTag.Replace("Item", string.Empty);
            if(strNember == numberWish.ToString())
            {
                curItem = col.gameObject;
                anmimatorCommon.SetTrigger("get_item");
            }
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if(col.gameObject.tag == "Player")
        {
            anmimatorCommon.SetBool("show_wish", false);
        }
    }
    
    public void GetItem()
    {
        // curItem comes from the last matching trigger entry.
        if(curItem.tag == "Player")
        {
            playerController.PripertyOnePartRemove(numberWish);
        }
        else if(curItem.tag.Contains("Item"))
        {
            // The item is removed from the player's collision list before its object is destroyed.
            PlayerCollision.RemoveItemCollisionToList(curItem.name);
            Destroy(curItem);
        }
        gameController.QuestChangeProgress("contact_mummy");
        // With numberWish 2 this marks HINT_MUMMY_ITEM_2 done.
        pnlHint.Done("HINT_MUMMY_ITEM_" + numberWish);
    }
}
