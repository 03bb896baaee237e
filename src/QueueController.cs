using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Open dialogs, the last shown on top. The back key closes the top dialog through the hide
/// callback it was added with; a dialog added without one stays until it closes itself.
/// </summary>
public class QueueController : MonoBehaviour {

	private struct QueueItem {
		public GameObject dialog;
		public System.Action hide;
	}

	private List<QueueItem> dialogs = new List<QueueItem>();
	private Locking objLock;

	void Start() {
		objLock = gameObject.GetComponent<Locking>();
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			CloseCurrentDialog();
		}
	}

	public void AddDialog(GameObject dialog, System.Action hide = null) {
		QueueItem item;
		item.dialog = dialog;
		item.hide = hide;
		dialogs.Add(item);
	}

	/// <summary>
	/// Removes the dialog on top; each dialog calls it from its Hide.
	/// </summary>
	public void RemoveCurrentDialog() {
		if (dialogs.Count > 0) {
			dialogs.RemoveAt(dialogs.Count - 1);
		}
	}

	void CloseCurrentDialog() {
		if (dialogs.Count == 0 || (objLock != null && objLock.IsLock())) {
			return;
		}

		QueueItem top = dialogs[dialogs.Count - 1];
		if (top.hide == null) {
			return;
		}

		top.hide();
		// A Hide that only plays the animation (DialogInfo) leaves the dialog in the queue.
		if (dialogs.Count > 0 && dialogs[dialogs.Count - 1].dialog == top.dialog) {
			dialogs.RemoveAt(dialogs.Count - 1);
		}
	}
}
