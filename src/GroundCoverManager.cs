/*
 * Randomizes a ground decoration at Start and can play a show animation when something leaves its
 * trigger. The animation bool is set on trigger exit and cleared again through AnimValueChange.
 */
using UnityEngine;

public class GroundCoverManager : MonoBehaviour {
	public enum AnimNames {none, shake1};

	public Sprite[] sprites;
	public bool randomFlipScaleX = false;
	public AnimNames NameAnimation = AnimNames.none;
	public Vector2 beginPos = new Vector2(0f, 0.64f);
	public Vector2 deltaPos = new Vector2(0f, 0f);

	private Animator mainAnimator;
	private string stateName;
	// Use this for initialization
	void Start () {
		mainAnimator = gameObject.GetComponent<Animator>();

		Transform t = gameObject.transform;

		float x = Random.Range(-deltaPos.x, deltaPos.x);
		float y = Random.Range(-deltaPos.y, deltaPos.y);

		// The position is set absolutely to beginPos plus an offset within plus or minus deltaPos,
		// keeping the current z.
		t.localPosition = new Vector3(beginPos.x + x, beginPos.y + y, t.localPosition.z);

		float flip = 1f;

		if(randomFlipScaleX) {
			// The integer Random.Range excludes its max, so it returns 0 or 1. That makes the flip
			// 1 or -1.
			flip = Mathf.Pow(-1f, Random.Range(0, 2));
		}

		// Scale x is replaced by plus or minus 1, dropping any earlier x magnitude.
		t.localScale = new Vector3(flip, t.localScale.y, t.localScale.z);
			
		Transform[] tr = gameObject.GetComponentsInChildren<Transform>(true);

		for(int i = 0; i < tr.Length; i++) {
			// GetComponentsInChildren includes the object itself, so it is skipped. Only the first
			// other transform gets a random sprite.
			if(tr[i].gameObject != gameObject) {
				int sprite_i = Random.Range(0, sprites.GetLength(0));
				tr[i].gameObject.GetComponent<SpriteRenderer>().sprite = sprites [sprite_i];
				break;
			}
		}

		if (NameAnimation != AnimNames.none) {
			// For example, shake1 gives the Animator bool "show_shake1".
			stateName = "show_" + NameAnimation;
		}
	}

	void OnTriggerExit2D(Collider2D col) {

		if(NameAnimation != AnimNames.none && mainAnimator != null && !mainAnimator.GetBool(stateName))
			mainAnimator.SetBool(stateName, true);
	}

	public void AnimValueChange() {

		if (NameAnimation != AnimNames.none) {
			mainAnimator.SetBool (stateName, false);
		}
	}
}
