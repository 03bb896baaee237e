/*
 * Runs quests in five slots. Start loads every quest definition from the logic entries quest_1..N
 * along with saved progress. It then restores each slot's quest number, state and goal from the
 * save, creating a goal where none is stored. Slot states move from new to watched to completed to
 * taked. Once a reward is taken and a later calendar day has begun, each taked slot gets the next
 * free quest of the same type at the next Start. Quest numbers are 1-based and index questList as
 * number minus one, and each slot or progress change is written to the save at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ModelQuest : MonoBehaviour {

	/// <summary>
	/// ProgressMax is the count needed to complete. For win_one_level, whose goal is a level
	/// number, it keeps its logic value.
	/// </summary>
	public struct QuestData 
	{
		public string Type;
		public int LevelUnlock;
		public string Category;
		public int RangeMin;
		public int RangeMax;
		public int ProgressMax;
		public int ProgressCurrent;
		public int RewardType;
		public int RewardCount;
		public int IconNumber;
	}

	public const string categoryWinOneLevel = "win_one_level";
	public const string categoryCollectHands = "collect_hands";
	public const string categoryCollectFoots = "collect_foots";
	public const string categoryCollectBody = "collect_body";
	public const string categoryCollectShovel = "collect_shovel";
	public const string categoryCollectPick = "collect_pick";
	public const string categorySkullStuckSwamp = "skull_stuck_swamp";
	public const string categoryContactMummy = "contact_mummy";
	public const string categoryPartBodyStuckSwamp = "part_body_stuck_swamp";	//урон от болота: часть тела потеряна, а череп целый
	public const string categoryDropPartsBodyLava = "drop_parts_body_lava";		//урон от лавы: тело без хотя бы одной детали
	public const string categoryJumpSpring = "jump_spring";
	public const string categoryCrashGround = "crash_ground_block";
	public const string categoryCrashIce = "crash_ice_block";
	public const string categoryCrashSand = "crash_sand_block";
	public const string categoryBringDownSandPlatform = "bring_down_sand_platform";
	public const string categoryFallBreakDown = "fall_break_down";
	public const string categoryFallThorns = "fall_thorns";
	public const string categoryDieLava = "die_lava";
	public const string categoryWinLevels3Star = "win_levels_3_star";
	public const string categoryCatchSwampDrop = "catch_swamp_drop";

	public const string stateNew = "new";
	public const string stateWatched = "watched";
	public const string stateCompleted = "completed";		//выполнен, не получена награда
	public const string stateTaked = "taked";				//полученная награда

	private LevelXmlParser levelData;

	private List<QuestData> questList = new List<QuestData>();

	/// <summary>
	/// Holds the 1-based quest number for each slot; Start replaces these with saved values. Slot i
	/// is saved as slot_quest_(i+1).
	/// </summary>
	private int[] slotNumbers = {1, 4, 5, 2, 3};
	/// <summary>
	/// The per-slot target: a level number for win_one_level, otherwise the count that also becomes
	/// ProgressMax.
	/// </summary>
	private int[] slotGoal = new int[5];
	private string[] slotState = {stateNew, stateNew, stateNew, stateNew, stateNew};


	private void DebugTrace(string message)
	{
    }

	// Use this for initialization
	public void Awake()
	{
		// DontDestroyOnLoad runs first, so a copy arriving with a later scene finds two instances
		// and destroys its own object.
		DontDestroyOnLoad(this);
		
		if(FindObjectsOfType(GetType()).Length > 1)
		{
			Destroy(gameObject);
		}
	}

	void Start () 
	{
		levelData = GameObject.Find("obj_global").GetComponent<LevelXmlParser>();

		Dictionary<string,string> quest = levelData.GetCoupleFromLogic("quest_params");
		Dictionary<string,string> slot_number = levelData.GetCoupleFromSave("slot_quest_number");
		Dictionary<string,string> slot_state = levelData.GetCoupleFromSave("slot_quest_state");
		Dictionary<string,string> current_goal = levelData.GetCoupleFromSave("slot_current_goal");
		Dictionary<string,string> progress = levelData.GetCoupleFromSave("quest_progress");

		//получаем данные всех квестов из logic
		char[] comma = {','};
		char[] equal = {'='};
		// Quests are read as quest_1 up to the entry count, so numbering must run from 1 without
		// gaps. Keys missing from an entry keep the defaults set below.
		for(int i = 0; i < quest.Count; i++)
		{
			QuestData data = new QuestData();

			data.Type = "fast";
			data.LevelUnlock = 0;
			data.Category = categoryWinOneLevel;
			data.RangeMin = 0;
			data.RangeMax = 1;
			data.ProgressMax = 1;
			data.ProgressCurrent = 0;
			data.RewardType = 1; 
			data.RewardCount = 1;
			data.IconNumber = 1;

			string value = string.Empty;
			if(quest.TryGetValue("quest_" + (i+1), out value))
			{
				value = value.Replace(" ", string.Empty);
				string[] tokens = value.Split(comma);
				
				for(int j = 0; j < tokens.Length; j++)
				{
					string[] parameters = tokens[j].Split(equal);
					switch(parameters[0])
					{
						case "type":
							data.Type = parameters[1];
							break;
						case "level_unlock":
							data.LevelUnlock = int.Parse(parameters[1]);
							break;
						case "category":
							data.Category = parameters[1];
							break;
						case "range_min":
							data.RangeMin = int.Parse(parameters[1]);
							break;
						case "range_max":
							data.RangeMax = int.Parse(parameters[1]);
							break;
						case "progress_max":
							data.ProgressMax = int.Parse(parameters[1]);
							break;
						case "reward_type":
							data.RewardType = int.Parse(parameters[1]);
							break;
						case "reward_count":
							data.RewardCount = int.Parse(parameters[1]);
							break;
						case "icon_number":
							data.IconNumber = int.Parse(parameters[1]);
							break;
					}
				}
			}

			if(progress.TryGetValue("quest_" + (i+1), out value))
			{
				// Saved progress is keyed by the same quest_N name.
				data.ProgressCurrent = int.Parse(value);
			}

			questList.Add(data);
		}

		
		//редактируем SlotNubmer из Save - берем прогресс из таблицы слотов
		if(slot_number.Count > 0)
		{
			// Only slots whose key is present in the save are overwritten; the rest keep their
			// defaults.
			for(int i = 0; i < slotNumbers.Length; i++)
			{
				string value = string.Empty;
				if(slot_number.TryGetValue("slot_quest_" + (i+1), out value))
				{
					slotNumbers[i] = int.Parse(value);
				}
			}
		}

		//если есть запись
		if(slot_state.Count > 0)
		{
			for(int i = 0; i < slotState.Length; i++)
			{
				string value = string.Empty;
				if(slot_state.TryGetValue("slot_quest_" + (i+1), out value))
				{
					slotState[i] = value;
				}
			}
		}

		//для каждого слотика
		for(int i = 0; i < slotGoal.Length; i++)
		{
			string value = string.Empty;
			if (current_goal.TryGetValue("slot_quest_" + (i + 1), out value))
			{
				// A saved goal is reused rather than rolled again, so it stays the same across
				// sessions.
				slotGoal[i] = int.Parse (value);

				int number_quest = GetNumber(i);
				QuestData data = questList[number_quest - 1];

				// For counted categories the rolled goal replaces the logic ProgressMax, so
				// ChangeProgress completes the quest at the goal.
				if(MaxIsGoal(data.Category)) 
				{
					//для отображения цели в окне Квеста
					data.ProgressMax = slotGoal[i];

					questList[number_quest - 1] = data;
				}
			}
			else
			{
				// With no saved goal, one is rolled now and saved.
				GenerateGoalSlot(i);
			}	
		}


		//если currentTime(new DateTime) > NextTime(QUESTS_COMPLETE_SECONDS)
		string str_complete_sec = levelData.GetValueFromSave("quest_common", "quest_complete_seconds");

		// Stored as whole seconds since 1 January of year 1, the DateTime origin. A value of 0
		// means no reward has been taken yet, which also blocks the refresh below.
		double complete_sec = 0;
		if(str_complete_sec != string.Empty)
		{
			complete_sec = double.Parse(str_complete_sec);
		}

		DateTime old_dt = new DateTime();
		old_dt = old_dt.AddSeconds(complete_sec);
		
		// Compares the calendar dates of the last reward and now, so a reward taken at 23:59
		// allows new quests from 00:00.
		bool next_day = IsNextDay(old_dt, DateTime.Now);
		
		if(complete_sec > 0 && next_day)
		{
			for (int i = 0; i < slotState.Length; i ++)
			{
				if(slotState[i] == stateTaked)
				{
					int number = GetNumber(i);
					
					//find new number quest for this slot
					string type = questList[number - 1].Type;
					// The old quest still sits in slot i, so the search skips it along with quests
					// in the other slots. If nothing qualifies, the same quest comes back.
					int new_number = FindNumberNewQuest(number - 1, type);
					
					slotNumbers[i] = new_number + 1;
					slotState[i] = stateNew;

					//обнуление прогресса квеста
					QuestData data = questList[number - 1];
					// Progress of the quest leaving the slot is reset both in memory and in the
					// save.
					data.ProgressCurrent = 0;
					questList[number - 1] = data;

					levelData.UpdateValueSave("slot_quest_" + (i + 1), "slot_quest_number", (new_number + 1).ToString());
					levelData.UpdateValueSave("slot_quest_" + (i + 1), "slot_quest_state", stateNew);
					levelData.UpdateValueSave("quest_" + number, "quest_progress", "0");

					// The goal is rolled for the new quest, because slotNumbers[i] already holds
					// it.
					GenerateGoalSlot(i);
				}
			}
		}
	}

	public List<QuestData> GetList()
	{
		// Returns copies of the slot quests in slot order, so edits to the result do not reach
		// questList.
		List<QuestData> selected_list = new List<QuestData>();

		for(int i = 0; i < slotNumbers.Length; i++)
		{
			int num = slotNumbers[i] - 1;
			selected_list.Add(questList[num]);
		}

		return selected_list;
	}

	public int GetNumber(int index)
	{
		return slotNumbers[index];
	}

	public int GetGoal(int index)
	{
		return slotGoal[index];
	}

	public string GetStateSlot(int index)
	{
		return slotState[index];
	}

	/// <summary>
	/// Takes a 1-based quest number, not a slot index.
	/// </summary>
	public int GetRewardCount(int number)
	{
		return questList[number - 1].RewardCount;
	}

	//Есть ли квест с состоянием НОВЫЙ
	public bool IsHaveNew()
	{
		for(int i = 0; i < slotState.Length; i++)
		{
			DebugTrace((i+1) + " " + slotState[i]);
		}

		for(int i = 0; i < slotState.Length; i++)
		{
			if(slotState[i] == stateNew)
			{
				return true;
			}
		}

		return false;
	}

	//Есть ли квест с состоянием ВЫПОЛНЕНН
	public bool IsHaveCompleted()
	{
		for(int i = 0; i < slotState.Length; i++)
		{
			if(slotState[i] == stateCompleted)
			{
				return true;
			}
		}
		
		return false;
	}



	//--------------------------------------------------



	//генерация Цель для конкретного слота без загрузки квеста в Окне
	private void GenerateGoalSlot(int index)
	{
		int number = GetNumber(index);
		QuestData data = questList[number - 1];

		int range_min = data.RangeMin;
		int range_max = data.RangeMax;
		string category = data.Category;


		int goal = 1;

		//инициализация начальных данных
		switch(category)
		{
		case categoryWinOneLevel:
			// The goal is a level to win. While the player is below RangeMin it is RangeMin;
			// otherwise it is one of the next three levels. Example: playerMaxLevel 10 gives 11,
			// 12 or 13.
			int plr_level = levelData.playerMaxLevel;
			if(plr_level < range_min)
			{
				goal = range_min;
			}
			else
			{
				goal = UnityEngine.Random.Range(plr_level + 1, plr_level + 4);  //+1 потому что второй параметр не включительно
			}
			
			break;
			
		default:
			// Example: RangeMin 3 and RangeMax 5 give a goal of 3, 4 or 5.
			goal = UnityEngine.Random.Range(range_min, range_max + 1);  //+1 потому что второй параметр не включительно

			//изменение параметра ProgressMax, только когда же он используется для высчетывания процента выполнения квества и его надо показывать в Окне
			data.ProgressMax = goal;
			questList[number - 1] = data;

			break;
		}

		// The goal is also saved, so Start reuses it instead of rolling a new one.
		slotGoal[index] = goal;

		//записываем цель квеста для слота
		levelData.UpdateValueSave("slot_quest_" + (index + 1), "slot_current_goal", goal.ToString());

		DebugTrace (index +"  " + category + "   Goal = " + slotGoal[index] + "  ProgressMax = " + data.ProgressMax);
	}


	//снятие НОВЫЙ со всех слотов, используется при закрытии окна квеста
	public void SetWatchAllSlots()
	{
		// Only new slots change; completed and taked slots are left as they are.
		for(int i = 0; i < slotState.Length; i++)
		{
			if(slotState[i] == stateNew)
			{
				slotState[i] = stateWatched;
				
				levelData.UpdateValueSave("slot_quest_" + (i + 1), "slot_quest_state", stateWatched);
			}
		}
	}


	public void TryChangeProgress(string category, int level = -1, int count = 1)
	{
		QuestData data = new QuestData();
		
		int number = 0;
		int index = 0;
		// Uses the first slot whose quest has this category.
		for (int i = 0; i < slotNumbers.Length; i ++)
		{
			number = slotNumbers[i];
			if(questList[number - 1].Category == category)
			{
				index = i;
				data = questList[number - 1];
				break;
			}
		}

		// When no slot matches, data keeps its default values, with ProgressCurrent and
		// ProgressMax both 0, so ChangeProgress changes nothing.
		switch (category)
		{
		case categoryWinOneLevel:
			//прогрессируем только в том случае что выиграл заданный уровень
			int quest_level = slotGoal[index];
			// Only a win of exactly the goal level counts.
			if(quest_level == level)
			{
				ChangeProgress(index, number, data, count);
			}
			break;			
		default:
			ChangeProgress(index, number, data, count);
			break;
		}
	}

	private void ChangeProgress(int index_slot, int number_quest, QuestData data, int count)
	{
		// A finished quest takes no more progress. Example: 4 of 5 plus count 3 gives 7, which is
		// clamped to 5, and the slot becomes completed.
		if(data.ProgressCurrent != data.ProgressMax)
		{
			data.ProgressCurrent += count;
			
			if(data.ProgressCurrent > data.ProgressMax)
			{
				data.ProgressCurrent = data.ProgressMax;
			}
			
			//задание выполнено
			if(data.ProgressCurrent == data.ProgressMax)
			{
				slotState[index_slot] = stateCompleted;
				levelData.UpdateValueSave("slot_quest_" + (index_slot + 1), "slot_quest_state", stateCompleted);
			}

			questList[number_quest - 1] = data;
			
			levelData.UpdateValueSave("quest_" + number_quest, "quest_progress", data.ProgressCurrent.ToString());
			
			DebugTrace(number_quest + "." + questList[number_quest - 1].Category + " progress = " + data.ProgressCurrent + "/" + data.ProgressMax);
		}
	}

	public void TakeReward(int number_slot)
	{
		//запись текущего времени в NextTime(QUESTS_COMPLETE_SECONDS)
		long tt = DateTime.Now.Ticks; 
		// Integer division of Ticks by 10,000,000 drops the fraction before the double conversion,
		// giving whole seconds since the DateTime origin. Start rebuilds the date from this value
		// with AddSeconds.
		double dd = tt / 10000000;
		levelData.UpdateValueSave("quest_common", "quest_complete_seconds", dd.ToString());
		
		//запись в слот информации что награждение получено
		levelData.UpdateValueSave("slot_quest_" + (number_slot + 1), "slot_quest_state", stateTaked);

		// Start's new-day refresh acts only on slots in this state.
		slotState[number_slot] = stateTaked;
	}

	//Сравнивает время
	private bool IsNextDay(DateTime old_dt, DateTime new_dt)
	{
		// Time of day is ignored. Example: last reward on 31 January and now 1 February: the month
		// grew within the same year, so the result is true.
		if(new_dt.Year > old_dt.Year)
		{
			return true;
		}
		
		if(new_dt.Year == old_dt.Year && new_dt.Month > old_dt.Month)
		{
			return true;
		}
			
		if(new_dt.Month == old_dt.Month && new_dt.Day > old_dt.Day)
		{
			return true;
		}
		
		return false;
	}

	private int FindNumberNewQuest(int old_index, string type)
	{
		DebugTrace ("old index = " + old_index);

		// Scans questList once in a circle, starting after old_index, so the last step reaches
		// old_index itself. Example with 10 quests and old_index 8: 9, 0, 1, ... 8.
		int new_index = old_index;

		//делает один круг
		for(int i = 0 ; i < questList.Count; i++)
		{
			new_index ++;

			if(new_index >= questList.Count)
			{
				new_index = 0;
			}
			DebugTrace ("new index = " + new_index+ "  category = " + questList[new_index].Category);

			int plr_level = levelData.playerMaxLevel;
			int unlock_level = questList[new_index].LevelUnlock;
			string quest_type = questList[new_index].Type;

			DebugTrace (type + " = " + quest_type + "  Current Level  " + plr_level + " >= " +unlock_level);

			// A candidate needs the same type, an unlock level the player has reached, and no slot
			// already holding it.
			if(type == quest_type && plr_level >= unlock_level)
			{
				bool is_activate = false;
				for(int j = 0 ; j < slotNumbers.Length; j++)
				{
					if(slotNumbers[j] - 1 == new_index)
					{
						is_activate = true;
						DebugTrace ("already get № " + new_index);
						break;
					}
				}
				
				if(! is_activate)
				{
					DebugTrace ("RETURN № " + new_index);
					return new_index;
				}
			}
		}	

		// With no candidate, the slot keeps its current quest.
		return old_index;
	}


	//для квестов которые могут набрать не больше своей максимальной цели
	private bool MaxIsGoal(string category)
	{
		//есть квесты у которых max = бесконечность
		if(category == categoryWinOneLevel)
		{
			return false;
		}
		else
		{
			return true;
		}
	}

}
