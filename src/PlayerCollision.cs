/*
 * Handles the player's triggers and collisions by tag: deaths, hazards, level end, pickups,
 * checkpoints and item contact. The item contact list, respawn list and NotDispersal counter are
 * static, so every instance shares them and they survive scene loads until
 * ClearItemCollisionToList or ClearDispersalCounter resets them. LateUpdate saves the vertical
 * speed each frame. OnCollisionEnter2D compares that speed with Consts.velocityYDispersal to treat
 * hard landings on ground, boxes or items as hazards, except inside NotDispersal zones. MeetDeath
 * freezes and disables the player and opens the fail dialog. ContinueLevel then moves the player
 * to the newest checkpoint, or to the start place, and turns it back on.
 */
using UnityEngine;
using System.Collections.Generic;
using MainConsts;

public class PlayerCollision : MonoBehaviour
{
	[Header("GAMEOBJECT")]
	public GameObject objPlayer;
	public GameObject PrfFxPortalWin;
	public GameObject PrfFxGetkey;
	public GameObject PrfFxRespown;

	/// <summary>
	/// Caps the respawn list, which keeps the newest checkpoint first.
	/// </summary>
	private const int maxCountRespawnPlaces = 10;
    private static List<ItemsCollision> itemsCollision = new List<ItemsCollision>();
    /// <summary>
    /// Counts NotDispersal triggers the player is inside at once; overlapping zones each add one,
    /// so fall breaks stay off until all are left.
    /// </summary>
    private static int notDispersalCounter = 0;

    private static List<GameObject> respawnPlaces = new List<GameObject>();
	private GameController gameController;
	private PlayerController playerController;
	private DialogWin dlgWin;
	private DialogFail dlgFail;
	private DialogCharacter dlgCharacter;
	private ModelCollection modelCollection;
	private PanelHint pnlHint;
	private ModelAnalytics modelAnalytics;
	private GameObject objPlayerCenter;
	private GameObject objPlayerAllColliders;
	private GameObject objPlayerAllCheckGround;
	private AudioSource soundFx;
	private float speedYPlayer;

	/// <summary>
	/// Has an empty body, so the trace in ContinueLevel does nothing.
	/// </summary>
	private void DebugTrace(string message)
	{
	}

	void Start()
	{
		this.gameController = GameObject.Find ("obj_common").GetComponent<GameController> ();
		this.playerController = GameObject.Find ("obj_common").GetComponent<PlayerController> ();
		this.dlgWin = GameObject.Find ("dlg_win").GetComponent<DialogWin> ();
		this.dlgFail = GameObject.Find ("dlg_fail").GetComponent<DialogFail> ();
		this.dlgCharacter = GameObject.Find ("dlg_character").GetComponent<DialogCharacter> ();
		this.pnlHint = GameObject.Find ("int_panel_hint").GetComponent<PanelHint> ();
		this.modelCollection = GameObject.Find ("model_collection").GetComponent<ModelCollection> ();
		this.modelAnalytics = GameObject.Find ("model_analytics").GetComponent<ModelAnalytics> ();
		this.objPlayerCenter = GameObject.Find ("player_center");
		this.objPlayerAllColliders = GameObject.Find ("player_colliders");
		this.objPlayerAllCheckGround = GameObject.Find ("player_check_ground");
		this.soundFx = GameObject.Find ("aud_get_key").GetComponent<AudioSource>();
	}
		
	void LateUpdate()
	{
		// Saved at the end of each frame, so the collision check reads the speed from before the
		// contact was resolved, not after.
		this.speedYPlayer = this.objPlayer.GetComponent<Rigidbody2D>().velocity.y;
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		switch(col.gameObject.tag)
		{
		case "NotDispersal":
			PlayerCollision.notDispersalCounter++;
			break;

		case "Die":
			MeetDeath ();
			gameController.QuestChangeProgress ("die_lava");
			break;

		case "DieOnlyPlayer":
			MeetDeath ();
			gameController.QuestChangeProgress ("catch_swamp_drop");
			break;

		case "EndLevel":
			// The portal effect is destroyed after one second, and the player object is hidden
			// behind the win dialog.
			GameObject fxPortal = Instantiate(PrfFxPortalWin, objPlayer.transform.position, objPlayer.transform.rotation) as GameObject;
			Destroy (fxPortal, 1.0f);
			dlgWin.Show (0);
			this.objPlayer.SetActive (false);
			break;

		case "Scatter":
			MeetHazard ();
			// The Scatter collider's grandparent is passed as the target, so Done matches the
			// HINT_THROW_ITEMS_2 hint registered with that object.
			GameObject hint_object = col.gameObject.transform.parent.gameObject;
			hint_object = hint_object.transform.parent.gameObject;
			pnlHint.Done ("HINT_THROW_ITEMS_2", null, hint_object);
			this.gameController.QuestChangeProgress ("fall_thorns");
			break;

		case "Goldkey":
			gameController.GoldkeyAdd (1);
			// Records the key by its collider name, so SaveRemovedElement can note it as taken for
			// this level.
			this.gameController.SaveRemovedElement (col.name, true);
			this.modelAnalytics.SendEvent ("Add gold keys", "Found", "1");
			GameObject fxGetkey = Instantiate(PrfFxGetkey, col.gameObject.transform.position, col.gameObject.transform.rotation) as GameObject;
			playerController.UpdateActiveGroundObj ();
			Destroy (col.gameObject);
			Destroy (fxGetkey, 0.5f);
			break;

		case "Collection":
			this.gameController.SaveRemovedElement (col.name);			
			modelCollection.TakeItem (this.gameController.currentLevel);
			GameObject fxGetitem = Instantiate(PrfFxGetkey, col.gameObject.transform.position, col.gameObject.transform.rotation) as GameObject;
			this.soundFx.Play ();
			Destroy (col.gameObject);
			Destroy (fxGetitem, 0.5f);
			break;

		case "Almanac":
			this.gameController.SaveRemovedElement (col.name);			
			GameObject fxGetalmanac = Instantiate(PrfFxGetkey, col.gameObject.transform.position, col.gameObject.transform.rotation) as GameObject;
			Destroy (col.gameObject);
			Destroy (fxGetalmanac, 0.5f);

			List<CharacterData> characters = new List<CharacterData> ();
			characters.Add (new CharacterData (2, "ghost_almanac_1"));
			characters.Add (new CharacterData (2, "ghost_almanac_2"));
			characters.Add (new CharacterData (2, "ghost_almanac_3"));
			dlgCharacter.Show (characters, true);
			this.soundFx.Play ();
			break;

		case "SpawnPlace":			
			RespawnObjAdd (col.gameObject);
			break;

		case "Viscous":
			// ThrowItems reports how many parts were lost. Zero means nothing was left to lose, so
			// the swamp kills the player instead.
			int lostParts = this.gameController.ThrowItems (true, true);
			this.playerController.PripertyOnePartRemove (-1);
			this.playerController.InterfaceUpdateButton ();
			if (lostParts == 0) {
				MeetDeath ();
				this.gameController.QuestChangeProgress ("skull_stuck_swamp");
			} else {
				this.gameController.QuestChangeProgress ("part_body_stuck_swamp", lostParts);
			}
			break;

		default:
			// Every other tag containing "Item" adds the object to the contact list by name, and
			// OnTriggerExit2D removes it again.
			if(col.gameObject.tag.Contains("Item"))
			{
				this.AddItemCollisionToList (col.gameObject.name, col.gameObject.tag);
				playerController.InterfaceUpdateButton ();
			}
			break;
		}
	}

	void OnTriggerExit2D(Collider2D col)
	{
		switch(col.gameObject.tag)
		{
		case "NotDispersal":
			PlayerCollision.notDispersalCounter--;
			break;

		default:
			if(col.gameObject.tag.Contains("Item"))
			{
				RemoveItemCollisionToList (col.gameObject.name);
				playerController.InterfaceUpdateButton ();
			}
			break;
		}
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if (speedYPlayer <= Consts.velocityYDispersal && notDispersalCounter == 0) // Выключить этот блок для полета
		{
			// Any tag containing "Item" counts as a landing surface here too.
			if(col.gameObject.tag == "GroundCollider" ||  col.gameObject.tag == "Box1" || col.gameObject.tag.Contains ("Item"))
			{
				this.gameController.QuestChangeProgress ("fall_break_down");
				MeetHazard ();
			}
		}
	}

	public GameObject GetRespawnObj()
	{
		// With no checkpoint reached, the level's start place is used.
		if(respawnPlaces.Count == 0)
		{
			return gameController.GetStartPlace ();
		}
		return respawnPlaces[0];
	}

	public void RespawnObjDelete(GameObject obj)
	{
		if(respawnPlaces.Contains(obj))
		{
			respawnPlaces.Remove (obj);
		}
	}

	void RespawnObjAdd(GameObject obj)
	{
		// Touching a known checkpoint moves it to the front. Example: [B, A] then A gives [A, B].
		// An eleventh entry drops the oldest at the end.
		if(respawnPlaces.Contains(obj))
		{
			respawnPlaces.Remove (obj);
		}
		respawnPlaces.Insert (0, obj);
		if(respawnPlaces.Count > maxCountRespawnPlaces)
		{
			respawnPlaces.RemoveAt(respawnPlaces.Count-1);
		}
	}

	void MeetHazard()
	{
		this.gameController.ThrowItems (false);
		this.playerController.PripertyReset ();
		this.playerController.InterfaceUpdateButton ();
		this.playerController.CheckTutorialEvent (6, "dev_get_crash", "Tutorial Crash");
	}

	public void MeetDeath()
	{
		dlgFail.ShowContinue ();
		// Kinematic with zero velocity keeps physics from moving the body while the fail dialog is
		// open.
		this.objPlayer.GetComponent<Rigidbody2D> ().isKinematic = true;
		this.objPlayer.GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);
		this.objPlayerCenter.SetActive (false);
		this.objPlayerAllColliders.SetActive (false);
		this.playerController.UpdateActiveGroundObj ();
		this.objPlayerAllCheckGround.SetActive (false);
	}

	public bool ContinueLevel()
	{
		GameObject objRespawn = this.GetRespawnObj();
		DebugTrace ("respawn_place = " + objRespawn);
		if(objRespawn != null)
		{
			objPlayer.GetComponent<Rigidbody2D>().isKinematic = false;
			Vector3 position = objRespawn.transform.position;
			float heightOffsetFoots = 0;
			// When feet are allowed, the player is placed 0.8 units higher at the checkpoint.
			if(playerController.GetAllowed ().Foots) { heightOffsetFoots = 0.8f; }
			objPlayer.transform.position = new Vector3(position.x, position.y+heightOffsetFoots, objPlayer.transform.position.z);
			// The NotDispersal count starts from zero at the checkpoint before the colliders come
			// back.
			PlayerCollision.ClearDispersalCounter ();
			this.objPlayerCenter.SetActive (true);
			this.objPlayerAllColliders.SetActive (true);
			this.objPlayerAllCheckGround.SetActive (true);
			GameObject fxRespown = Instantiate(PrfFxRespown, objPlayer.transform.position, objPlayer.transform.rotation) as GameObject;
			Destroy (fxRespown, 1.5f);
			return true;
		}
		return false;
	}

	public static void ClearDispersalCounter()
	{
		PlayerCollision.notDispersalCounter = 0;
	}

    public static List<ItemsCollision> GetCollisionList()
    {
        return itemsCollision;
    }

    /// <summary>
    /// Names act as keys, so touching an already listed item adds nothing.
    /// </summary>
    private void AddItemCollisionToList(string name, string tag)
    {
        bool already_listed = false;
        for (int i = 0; i < PlayerCollision.itemsCollision.Count; i++)
        {
            if (PlayerCollision.itemsCollision[i].Name == name) 
            {
                already_listed = true;
                break;
            }
        }

        if (!already_listed) 
        {
            ItemsCollision item_data;
            item_data.Name = name;
            item_data.Tag = tag;
            PlayerCollision.itemsCollision.Add(item_data); 
        }
    }

    /// <summary>
    /// Returns true when any listed contact has exactly this tag.
    /// </summary>
    public bool FindItemCollisionByLayer(string tag)
    {
        for (int i = 0; i < PlayerCollision.itemsCollision.Count; i++)
        {
            if (PlayerCollision.itemsCollision[i].Tag == tag) { return true; }
        }
        return false;
    }

    /// <summary>
    /// Removes only the first entry with this name, which is the only one because adding skips
    /// duplicates.
    /// </summary>
    public static void RemoveItemCollisionToList(string name)
    {
        for(int i=0;i<PlayerCollision.itemsCollision.Count;i++)
        {
            if(PlayerCollision.itemsCollision[i].Name == name) 
            {
                PlayerCollision.itemsCollision.RemoveAt (i);
                break;
            }
        }
    }

    /// <summary>
    /// Empties both static lists; notDispersalCounter is reset separately by ClearDispersalCounter.
    /// </summary>
    public static void ClearItemCollisionToList()
    {
        PlayerCollision.itemsCollision.Clear ();
        // A level that starts has no checkpoint yet.
        PlayerCollision.respawnPlaces.Clear ();
    }

}
