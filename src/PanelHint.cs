/*
 * Manages an ordered list of hints for levels from 2 up; the first entry not yet done is the
 * current one. Other code registers hints with Add and completes them with Done. TryShowCurrent
 * reveals the current hint's child object: free the first time ever (saved as hint_free_done),
 * then for hint_price gold keys, or it opens the deficit dialog. While a hint is shown, the use
 * button is hidden and Update turns an arrow toward the hint. Below level 2, Start hides the
 * button and arrow panel and looks up no models.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PanelHint : MonoBehaviour {

	public GameObject btnUse;
	public GameObject objArrowPanel;
	public GameObject objArrow;

	private GameController objController;
	private ModelLevel modelLevel;
	private ModelLogic modelLogic;
	private ModelGoldkey modelGoldkey;
	private ModelAnalytics modelAnalytics;
	private PanelGoldkey pnlGoldKey;
	private DialogDeficit dlgDeficit;
	private Text txtPrice;
	private int hintPrice;
	private bool hintFreeDone;
	private bool arrowActive;
	private List<HintData> levelHintList = new List<HintData>();
	private int levelActive = 2;

	public struct HintData
	{
		public string type;
		public bool done;
		public GameObject objMain;
		public GameObject objChild;
		public GameObject objTarget;
	}

	void Start()
	{
		objController  = GameObject.Find ("obj_common").GetComponent<GameController> ();
		if (objController.currentLevel < levelActive) {
			btnUse.SetActive (false);
			objArrowPanel.SetActive (false);
			return;
		}
		modelLevel     = GameObject.Find ("model_level").GetComponent<ModelLevel> ();
		modelLogic     = GameObject.Find ("model_logic").GetComponent<ModelLogic> ();
		modelGoldkey   = GameObject.Find ("model_goldkey").GetComponent<ModelGoldkey> ();
		modelAnalytics = GameObject.Find ("model_analytics").GetComponent<ModelAnalytics> ();
		pnlGoldKey     = GameObject.Find ("int_panel_goldkey").GetComponent<PanelGoldkey> ();
		dlgDeficit     = GameObject.Find ("dlg_deficit").GetComponent<DialogDeficit> ();
		txtPrice       = GameObject.Find ("txt_panel_price").GetComponent<Text> ();
		Init ();
		ArrowSetActive (false);
	}

	void Update ()
	{
		UpdateArrow ();
	}

	void Init()
	{
		hintFreeDone = modelLevel.GetValue ("player_info", "hint_free_done", false);
		this.modelLogic.GetParameter ("common", "hint_price", out hintPrice);
		if(hintFreeDone)
		{
			txtPrice.text = hintPrice.ToString ();
		}
		else
		{
			txtPrice.text = "0";
		}
	}

	public void Add(string type, GameObject obj_hint, GameObject obj_target = null)
	{
		HintData hint_data;
		hint_data = new HintData ();

		// The true argument includes inactive children. The list also holds obj_hint itself, so
		// the first transform with a different name becomes objChild.
		Transform[] Childrens = obj_hint.GetComponentsInChildren<Transform> (true);
		foreach(Transform child in Childrens)
		{
			if(child.gameObject.name != obj_hint.name)
			{
				hint_data.objChild = child.gameObject;
				break;
			}
		}

		hint_data.objMain = obj_hint;
		hint_data.type = type;
		hint_data.done = false;
		hint_data.objTarget = obj_target;
		// The hint object needs a child with a different name from its own, because objChild is
		// used here and in TryShowCurrent.
		hint_data.objChild.SetActive (false);
		levelHintList.Add (hint_data);
	}

	public void Done(string type, GameObject obj_hint = null, GameObject obj_target = null, bool done_only_in_queue = false)
	{
		// Taken before anything is marked, so it names the hint that was current when Done was
		// called.
		int activeIndex = GetNumberCurrent ();
		for(int i=0;i<levelHintList.Count;i++)
		{
			if(!levelHintList[i].done)
			{
				if(levelHintList[i].type == type)
				{
					if(obj_hint != null)
					{
						if(levelHintList[i].objMain != obj_hint) continue;
					}
					// An entry that has a target matches only that exact obj_target; an entry
					// without one matches any target.
					if(levelHintList[i].objTarget != null)
					{
						if(levelHintList[i].objTarget != obj_target) continue;
					}

					// With done_only_in_queue, the first matching entry ends the search unless it
					// is the current one, so only the current hint can be completed this way.
					if(done_only_in_queue)
					{
						if(i != activeIndex)
						{
							break;
						}
					}

					if(i == activeIndex)
					{
						ArrowSetActive (false);
					}

					// HintData is a struct, so the list element is copied, changed and written
					// back; setting a field through the indexer would not compile.
					HintData updateData = levelHintList [i];
					updateData.objMain.SetActive (false);
					updateData.done = true;
					levelHintList [i] = updateData;
					break;
				}
			}
		}

		// Only ever disables the button; nothing in this class turns it back on.
		CheckActiveButton ();
	}

	public void TryShowCurrent()
	{
		int activeIndex = GetNumberCurrent ();
		if(activeIndex != -1)
		{
			int goldkey_count = modelGoldkey.GetCount ();
			// The first hint ever is free, and the flag is saved so later hints cost keys.
			if(!hintFreeDone)
			{
				levelHintList [activeIndex].objChild.SetActive (true);
				ArrowSetActive (true);

				hintFreeDone = true;
				modelLevel.UpdateValue ("player_info", "hint_free_done", hintFreeDone);
				txtPrice.text = hintPrice.ToString ();
			}
			else if(goldkey_count >= hintPrice)
			{				
				levelHintList [activeIndex].objChild.SetActive (true);
				goldkey_count = modelGoldkey.ChangeCount (-hintPrice);
				this.pnlGoldKey.UpdateCount (goldkey_count);
				ArrowSetActive (true);
				this.modelAnalytics.SendEvent ("Expend gold keys", "Hint", hintPrice.ToString ());
			}
			else
			{
				// Example: price 5 with 2 keys gives a deficit of 3 for the dialog.
				int deficit = hintPrice - goldkey_count;
				dlgDeficit.Show (deficit, null);
			}
		}
	}

	public void CheckActiveButton()
	{
		if(levelHintList.Count == 0 || GetNumberCurrent () == -1)
		{
			btnUse.GetComponent<Button>().interactable = false;
		}
	}

	/// <summary>
	/// Returns the index of the first hint that is not done, or -1 when all are done or the list is
	/// empty.
	/// </summary>
	int GetNumberCurrent()
	{
		for(int i=0;i<levelHintList.Count;i++)
		{
			if(!levelHintList[i].done)
			{
				return i;
			}
		}
		return -1;
	}

	void ArrowSetActive(bool active)
	{
		objArrowPanel.SetActive (active);
		btnUse.SetActive (!active);
		arrowActive = active;
	}

	void UpdateArrow()
	{
		if(arrowActive)
		{
			int idx = GetNumberCurrent ();
			GameObject obj = levelHintList [idx].objMain;
			if(idx != -1)
			{
				float x1 = obj.transform.position.x;
				float y1 = obj.transform.position.y;

				float x2 = objArrow.transform.position.x;
				float y2 = objArrow.transform.position.y;

				// Atan2 of (arrow - hint) points from the hint to the arrow, and adding PI
				// reverses it. Example: hint at (0,0) and arrow at (0,-2) give -90 + 180 = 90
				// degrees, pointing up at the hint.
				float angle = (Mathf.Atan2(y2 - y1, x2 - x1) + Mathf.PI) * 180f / Mathf.PI;

				objArrow.transform.rotation = Quaternion.Euler(new Vector3(0.0f,0.0f,angle));
			}
		}
	}
}
