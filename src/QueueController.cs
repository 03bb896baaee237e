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
		DropHidden();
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
	/// Each dialog calls it from its Hide. A dialog that has already turned its "<name>_active"
	/// object off (DialogReplica) leaves the queue wherever it stands and the dialogs above it
	/// stay; otherwise the dialog on top is removed.
	/// </summary>
	public void RemoveCurrentDialog() {
		int index = dialogs.FindLastIndex(IsHidden);
		if (index < 0) {
			index = dialogs.Count - 1;
		}
		if (index >= 0) {
			dialogs.RemoveAt(index);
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

		// The dialog's Hide removes its own entry; a Hide that only plays the animation
		// (DialogInfo) or only goes back to a main view (DialogVKSettings) leaves it in the queue.
		top.hide();
	}

	/// <summary>
	/// DialogInfo's Hide closes it without leaving the queue, so each frame a dialog whose
	/// "<name>_active" object is off is taken off here.
	/// </summary>
	void DropHidden() {
		dialogs.RemoveAll(IsHidden);
	}

	bool IsHidden(QueueItem item) {
		return GameObject.Find(item.dialog.name + "_active") == null;
	}
}
