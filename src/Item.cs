/// <summary>
/// Item numbers as kept in PresencePartsBody.Item and passed to GameController.CloneInventary.
/// </summary>
public class Item {
	public enum ITEM_TYPES {
		EMPTY = 0,
		ITEM_1 = 1,	// trunk
		ITEM_2 = 2,	// hands
		ITEM_3 = 3,	// feet
		ITEM_4 = 4,	// shovel
		ITEM_5 = 5,	// pick
		ITEM_6 = 6	// wings
	}
}
