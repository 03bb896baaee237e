/*
 * Gives a ground extra a random sprite, a random position jitter and optional random flips at
 * Start.
 */
using UnityEngine;

public class GroundExtraManager : MonoBehaviour {
	public Sprite[] sprites;
	public bool randomFlipScaleX = false;
	public bool randomFlipScaleY = false;

	public Vector2 BeginPosition = new Vector2(0f, 0f);
	public Vector2 DeltaPosition = new Vector2(0.1f, 0.1f);
		
	// Use this for initialization
	void Start () {
		int spr = Random.Range(0, sprites.GetLength(0));
		SpriteRenderer sr	= gameObject.GetComponent<SpriteRenderer>();
		sr.sprite = sprites[spr];

		float dx = BeginPosition.x + Random.Range(-DeltaPosition.x, DeltaPosition.x);
		float dy = BeginPosition.y + Random.Range(-DeltaPosition.y, DeltaPosition.y);

		Transform transf = gameObject.transform;
		// The offset is added to the current local position rather than replacing it.
		transf.localPosition = new Vector3(transf.localPosition.x + dx, transf.localPosition.y + dy, transf.localPosition.z);

		float f_scaleX = 1f;
		float f_scaleY = 1f;

		if(randomFlipScaleX) {
			f_scaleX = Mathf.Pow(-1f, Random.Range(0, 2));
		}

		if(randomFlipScaleY) {
			f_scaleY = Mathf.Pow(-1f, Random.Range(0, 2));
		}

		// Scale x and y become plus or minus 1, dropping any earlier magnitude.
		transf.localScale = new Vector3(f_scaleX, f_scaleY, transf.localScale.z);
	}
}
