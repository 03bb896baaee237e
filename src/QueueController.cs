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
		DropHidden();
		if (dialogs.Count > 0) {
			dialogs.RemoveAt(dialogs.Count - 1);
		}
	}

	void CloseCurrentDialog() {
		DropHidden();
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

	/// <summary>
	/// DialogInfo closes without leaving the queue (its Hide, or Hide(action) after a Show with
	/// hide_close), so a dialog whose "<name>_active" object is off is taken off the top here.
	/// </summary>
	void DropHidden() {
		while (dialogs.Count > 0 && GameObject.Find(dialogs[dialogs.Count - 1].dialog.name + "_active") == null) {
			dialogs.RemoveAt(dialogs.Count - 1);
		}
	}
}
