/*
 * Reacts when a dropped item touches special ground. Viscous ground makes it stick and Die ground
 * destroys it.
 */
using UnityEngine;

public class ItemInteraction : MonoBehaviour {
	public GameObject fxItemDie;
	private GameController gameController;
	private AudioSource soundStuck;

	// Use this for initialization
	void Start () {
		gameController 	= GameObject.Find("obj_common").GetComponent<GameController>();
		soundStuck		= GameObject.Find("aud_destroy_2").GetComponent<AudioSource>();
	}
	
	void OnTriggerEnter2D(Collider2D col) {
		switch(col.gameObject.tag) {
		case "Viscous":
			gameController.ItemStuck(gameObject);
			soundStuck.Play();
				PlayerCollision.RemoveItemCollisionToList(gameObject.name);
				// Removing only this component leaves the stuck item in place, but it no longer
				// reacts to triggers.
				Destroy(this);
		break;
		case "Die":
				PlayerCollision.RemoveItemCollisionToList(gameObject.name);
				gameController.QuestChangeProgress("drop_parts_body_lava");
				GameObject prefabDestroy = Instantiate(fxItemDie, gameObject.transform.position, gameObject.transform.rotation) as GameObject;
				// The destroy effect is removed after one second, and the item itself is
				// destroyed.
				Destroy(prefabDestroy, 1f);
				Destroy(gameObject);
		break;
		}
	}
}
