/*
 * Tracks a fixed collection of 15 craftable items of five parts each, built from two sources.
 * Logic entries map each level to one part entry and give per-entry craft prices, and save entries
 * hold each item's crafted flag and collected parts. Start parses both and writes a fresh
 * all-false save when none exists. TakeItem and CraftItem change one item and rewrite its save
 * string through SaveItemData. The instance survives scene loads, and a sprite request made before
 * Start finishes is held and filled once the level mapping exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelCollection: MonoBehaviour
{
	/// <summary>
	/// A struct, so any change to Crafted only lasts if the copy is stored back into collectList;
	/// Parts is an array, so copies share it.
	/// </summary>
	public struct CollectionItemData
	{
		public bool Crafted;
		public bool[] Parts;
	}

	public List<Sprite> allItemIcon = new List<Sprite>();
	public List<Sprite> allCraftedIcon = new List<Sprite>();

	private const int itemCraftedCount = 15;
	private const int oneItemPartsCount = 5;

	private List<CollectionItemData> collectList = new List<CollectionItemData>();

	private LevelXmlParser levelData;

	/// <summary>
	/// Indexed by level minus one, it holds the zero-based logic entry number for that level; entry
	/// n is part n % 5 of item n / 5. Levels with no mapping keep 0.
	/// </summary>
	private int[] numberItemInLevel = new int[oneItemPartsCount * itemCraftedCount];
	/// <summary>
	/// Indexed by logic entry number, not by crafted item.
	/// </summary>
	private int[] priceCraftItem = new int[oneItemPartsCount * itemCraftedCount];

	/// <summary>
	/// A pending sprite request; curLevelElement -1 with a null renderer means none is waiting.
	/// </summary>
	private int curLevelElement = -1;
	private SpriteRenderer sprRendElement;
	private bool isNumberListGenetated = false;

	/// <summary>
	/// Set by IsHaveFullItem, and -1 when no item is both full and uncrafted.
	/// </summary>
	private int numberFullItem = -1;


	public void Awake()
	{
		DontDestroyOnLoad(this);

		// DontDestroyOnLoad runs first, so a copy arriving with a later scene sees two instances
		// and removes its own object.
		if(FindObjectsOfType(GetType()).Length > 1)
		{
			Destroy(gameObject);
		}
	}

	// Use this for initialization
	void Start () {

		levelData = GameObject.Find("obj_global").GetComponent<LevelXmlParser>();

		//get numbers items bind for level
		Dictionary<string,string> item = levelData.GetCoupleFromLogic("collection_params");

		Dictionary<string,string> col = levelData.GetCoupleFromSave("collection_item_params");

		// Logic entries separate fields with ','. Save entries separate fields with ';' and parts
		// with ','.
		char[] semicolon = {';'};
		char[] equal = {'='};
		char[] comma = {','};

		string value = string.Empty;
		// Entries are looked up as collection_item_1 up to the entry count, so numbering must run
		// from 1 without gaps or the highest entries are never read.
		for(int i = 0; i < item.Count; i++)
		{
			if(item.TryGetValue("collection_item_" + (i+1), out value))
			{
				value = value.Replace(" ", string.Empty);
				string[] tokens = value.Split(comma);

				for(int j = 0; j < tokens.Length; j++)
				{
					string[] parameters = tokens[j].Split(equal);

					switch(parameters[0])
					{
						case "number_level":
							// Example: number_level=7 inside collection_item_12 sets
							// numberItemInLevel[6] = 11, which is part 1 of item 2. int.Parse
							// throws on a non-numeric value.
							int lvl = int.Parse(parameters[1]) - 1;
							numberItemInLevel[lvl] = i;
							break;
						case "price_craft":
							priceCraftItem[i] = int.Parse(parameters[1]);
							break;
					}
				}
			}
		}
		// From here TrySetSptiteElement can resolve a request that SubscribeSetSptiteElement
		// stored before Start ran.
		isNumberListGenetated = true;
		TrySetSptiteElement();

		//get item from SAVE data

		if(col.Count == 0)	//если коллекции не создавались раньше
		{
			for(int i = 0; i < itemCraftedCount; i++)
			{
				CollectionItemData this_item = new CollectionItemData();

				this_item.Crafted = false;
				this_item.Parts = new bool[oneItemPartsCount];

				//формирование строки: "crafted = false; parts = false,false,false,false,false"
				string value_col = "crafted = " + this_item.Crafted + "; parts = ";
				for (int j = 0; j < oneItemPartsCount; j++)
				{
					this_item.Parts[j] = false;
					if(j > 0)
					{
						value_col += ",";
					}
					value_col += this_item.Parts[j];
				}

				collectList.Add(this_item);
				// bool.ToString writes True or False, which bool.Parse reads back
				// case-insensitively once spaces are stripped.
				levelData.UpdateValueSave("collection_item_" + (i+1), "collection_item_params", value_col);
			}
		}
		else
		{
			for(int i = 0; i < itemCraftedCount; i++)
			{
				CollectionItemData this_item = new CollectionItemData();

				this_item.Crafted = false;
				this_item.Parts = new bool[oneItemPartsCount];

				// An item missing from the save stays uncrafted with no parts.
				if(col.TryGetValue("collection_item_" + (i+1), out value))
				{
					value = value.Replace(" ", string.Empty);
					string[] tokens = value.Split(semicolon);

					for(int j = 0; j < tokens.Length; j++)
					{
						string[] parameters = tokens[j].Split(equal);

						switch(parameters[0])
						{
							case "crafted":
								this_item.Crafted = bool.Parse(parameters[1]);
								break;
							case "parts":
								string[] parts = parameters[1].Split(comma);
								for(int k = 0; k < oneItemPartsCount; k++)
								{
									// Expects at least five comma-separated values; fewer makes
									// parts[k] throw.
									this_item.Parts[k] = bool.Parse(parts[k]);
								}
								break;
						}
					}
				}

				collectList.Add(this_item);
			}
		}

	}

	public void TakeItem(int level)
	{
		// Example: if level 7 maps to entry 11, this sets Parts[1] of item 2 and saves that item.
		int num = numberItemInLevel[level - 1];
		int item = num / oneItemPartsCount;	//collection№
		int part = num % oneItemPartsCount; //part№ in collection

		CollectionItemData data = collectList[item];
		data.Parts[part] = true;

		collectList[item] = data;

		SaveItemData(item);
	}


	/// <summary>
	/// Marks the item crafted without checking its parts; IsHaveFullItem is what reports which item
	/// qualifies.
	/// </summary>
	public void CraftItem(int index_crafted_item)
	{
		CollectionItemData data = collectList[index_crafted_item];
		data.Crafted = true;

		collectList[index_crafted_item] = data;

		SaveItemData(index_crafted_item);
	}



	public void SaveItemData(int index)
	{
		CollectionItemData data = collectList[index];

		//формирование строки: "crafted = false; parts = false,false,false,false,false"
		string value_col = "crafted = " + data.Crafted + "; parts = ";
		// Produces the same format Start parses, for example crafted = True; parts =
		// True,False,False,False,False.
		for (int j = 0; j < data.Parts.Length; j++)
		{
			if(j > 0)
			{
				value_col += ",";
			}
			value_col += data.Parts[j];
		}

		levelData.UpdateValueSave("collection_item_" + (index + 1), "collection_item_params", value_col);
	}


	public List<CollectionItemData> GetItemsList()
	{
		// Returns the live list; copies of its structs still share their Parts arrays.
		return collectList;
	}

	public int GetItemCraftedCount()
	{
		return itemCraftedCount;
	}

	public int GetOneItemPartsCount()
	{
		return oneItemPartsCount;
	}

	public Sprite GetSpriteByIndex(int index)
	{
		return allItemIcon[index];
	}

	public int GetPrice(int number_item)
	{
		return priceCraftItem[number_item];
	}


	public Sprite GetCraftSpriteByIndex(int index)
	{
		return allCraftedIcon[index];
	}


	//есть ли предмет, готовый к сбору - для активации кнопки СКРАФТИТЬ
	public bool IsHaveFullItem()
	{
		for(int i = 0; i < collectList.Count; i++)
		{
			CollectionItemData item = collectList[i];

			bool full = true;
			// An item is full only when every part is true; the first full, uncrafted item wins,
			// and its index is kept for GetFullItemNumber, so call this first.
			for(int j = 0; j < item.Parts.Length; j++)
			{
				if(!item.Parts[j])	//если не все детали собраны
				{
					full = false;
				}
			}

			if(full && ! item.Crafted)	//если есть полностью собранный предмет, не скрафченный
			{
				numberFullItem = i;
				return true;
			}
		}

		numberFullItem = -1;
		return false;
	}

	//крафтился или не крафтился данный предмет - для активации детали на atlas-е
	public bool IsPartTaked(int level)
	{
		int num = numberItemInLevel[level - 1];
		int item = num / oneItemPartsCount;	//collection№
		int part = num % oneItemPartsCount; //part№ in collection

		return collectList[item].Parts[part];
	}

	public int GetFullItemNumber()
	{
		return numberFullItem;
	}

	/// <summary>
	/// Only one request is held, and a later call replaces an unresolved earlier one. If Start has
	/// not parsed the levels yet, Start resolves the request.
	/// </summary>
	public void SubscribeSetSptiteElement(SpriteRenderer image, int level)
	{
		sprRendElement = image;
		curLevelElement = level;

		if(isNumberListGenetated)
			TrySetSptiteElement();
	}

	public void TrySetSptiteElement()
	{
		if(sprRendElement != null && curLevelElement != -1)
		{
			// level is 1-based. The entry number also indexes allItemIcon, so that list needs one
			// sprite per part entry.
			int number = numberItemInLevel[curLevelElement - 1];

			sprRendElement.sprite = GetSpriteByIndex(number);

			// Clearing both marks the request done, so later TrySetSptiteElement calls do nothing.
			sprRendElement = null;
			curLevelElement = -1;
		}
	}

}
