/*
 * Breaks destructible blocks when this trigger touches one while the player holds the matching
 * item. Destructible and Destructible3 need item_4_hand, and Destructible2 needs item_5_hand. A
 * break disables the hand collider, spawns a crash effect and notifies the game controller of the
 * border change and quest progress. It also marks the hint done, removes the block's respawn
 * marker, destroys the block and plays a sound. The static helpers look up the player_item object
 * by name on every call.
 */
using UnityEngine;

public class ItemCollision : MonoBehaviour {
	private static string usePlaceName = "player_item";

	public GameObject groundCrash;
	public GameObject groundCrash2;

	private PanelHint pnlHint;
	private GameController gameController;
	private AudioSource audDestructable;

	// Use this for initialization
	void Start () {
		pnlHint				= GameObject.Find("int_panel_hint").GetComponent<PanelHint>();
		audDestructable			= GameObject.Find("aud_destructable").GetComponent<AudioSource>();
		gameController	= GameObject.Find("obj_common").GetComponent<GameController>();
	}

    void OnTriggerEnter2D(Collider2D col) {

		if((col.gameObject.tag == "Destructible" && CheckItemHand("item_4_hand")) ||
			(col.gameObject.tag == "Destructible2" && CheckItemHand("item_5_hand")) ||
			(col.gameObject.tag == "Destructible3" && CheckItemHand("item_4_hand"))) {
			GameObject prefabCrash = groundCrash;
			if(col.gameObject.tag == "Destructible3") {
				// Sand blocks use the second crash prefab.
				prefabCrash = groundCrash2;
			}

			SetUsePlaceEnabled(false);

			GameObject crash = col.gameObject;
			// The effect takes the block's x and y but keeps the prefab's own z.
			Vector3 newPos = new Vector3(crash.transform.position.x, crash.transform.position.y, prefabCrash.transform.position.z);
			Quaternion rot = crash.transform.rotation;
			GameObject crashFx 	= Instantiate(prefabCrash, newPos, rot) as GameObject;


			gameController.UpdateBorderGround(crash.name);

			switch(col.gameObject.tag) {
			case "Destructible":				
				pnlHint.Done("HINT_USE_ITEM_4", null, crash, false);
				gameController.QuestChangeProgress("crash_ground_block");
				break;
			case "Destructible2":
				pnlHint.Done("HINT_USE_ITEM_5", null, crash, false);
				gameController.QuestChangeProgress("crash_ice_block");
				break;
			case "Destructible3":
				pnlHint.Done("HINT_USE_ITEM_4", null, crash, false);
				gameController.QuestChangeProgress("crash_sand_block");
				break;
			}


			DeleteRespawnPlace(crash);

			// The effect is removed after half a second.
			Destroy(crashFx, 0.5f);
			Destroy(crash);

			gameController.GetComponent<PlayerController> ().UpdateActiveGroundObj ();

			audDestructable.Play();

		}

	}

	private void DeleteRespawnPlace(GameObject element) {
		GameObject respawn = null;
		Transform[] tr = element.GetComponentsInChildren<Transform>(true);
		foreach(Transform item in tr) {
			// Picks the first descendant whose name contains respawn_place. If there is none, null
			// is still passed on.
			if(item.gameObject.name.Contains("respawn_place")) {
				respawn = item.gameObject;
				break;
			}
		}

		PlayerCollision[] playerCollision 	= GameObject.Find("player_colliders").GetComponentsInChildren<PlayerCollision>(true);

		// Only the first PlayerCollision found under player_colliders is told to delete the
		// marker.
		if (playerCollision.Length > 0)	playerCollision[0].RespawnObjDelete(respawn);
	}

	public static bool CheckItemHand(string item_name) {
		GameObject usePlace 		= GameObject.Find(usePlaceName);

		// The search includes inactive children, so a hidden held item still counts.
		Transform[] tr 			= usePlace.GetComponentsInChildren<Transform>(true);
		foreach(Transform item in tr) {
			if(item.name == item_name) {
				return true;
			}
		}

		return false;
	}

	public static void SetUsePlaceEnabled(bool enabled) {
		GameObject usePlace 		= GameObject.Find(usePlaceName);
		Transform[] tr 			= usePlace.GetComponentsInChildren<Transform>(true);
		foreach(Transform item in tr) {
			if(item.name == "item_4_hand" || item.name == "item_5_hand") {
				item.gameObject.GetComponent<BoxCollider2D>().enabled = enabled;
				// Only the first item_4_hand or item_5_hand found is changed.
				return;
			}
		}
	}

}
