/*
 * Money reward amount held at or above a minimum, which defaults to 50. The reward for a level
 * scales that minimum linearly.
 */
using UnityEngine;
using BitStrap;

public class MoneyGift {
	
	#region Properties
	public int moneyQuantity{ 
		get{
			return _moneyQuantity;
		}
		set{ 
			// With the minimum at 50, setting 30 stores 50, while 80 stays 80.
			_moneyQuantity = value<_minQuantity?_minQuantity:value;
		}
	}

	public int minQuantity{ 
		get{
			return _minQuantity;
		}
		set{ 
			// Zero or a negative value resets the minimum to 50. A stored moneyQuantity is not
			// clamped again when the minimum changes.
			_minQuantity = value<=0?50:value;
		}
	}
	#endregion

	#region Variables
	private int _moneyQuantity;
	private int _minQuantity = 50;
	#endregion

	#region Public Methods
	public int AdaptMoneyRewardForLevel(int currentLevel)
	{
		// Level 3 with the default minimum gives 3 × 50 = 150.
		return currentLevel * _minQuantity;
	}

	#endregion
}
