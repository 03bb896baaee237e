/*
 * Reports a hint to the hint panel when a collider enters this trigger.
 */
using UnityEngine;

public class HintEvent : MonoBehaviour {
	public string nameHint;
	public bool doneOnlyInQueue = false;
	public string target = string.Empty;

	private PanelHint pnlHint;

	// Use this for initialization
	void Start () {
		pnlHint	= GameObject.Find("int_panel_hint").GetComponent<PanelHint>();		
	}
	
	void OnTriggerEnter2D (Collider2D col) {

		// An empty target accepts any collider. For example, nameHint JUMP sends "HINT_JUMP".
		if((target == string.Empty) || col.gameObject.tag == target) {
			pnlHint.Done ("HINT_" + nameHint, gameObject, col.gameObject, doneOnlyInQueue);
		}
	}
}
