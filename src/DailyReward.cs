/*
 * Pays one coin reward per calendar day and tracks a streak of consecutive days. Once the pattern
 * system reports loading complete, it opens the reward panel if today's date is not yet saved.
 * GiveReward then pays the coins for the streak day and saves today's date and that day, with
 * dates kept as local yyyy-MM-dd strings compared for equality.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class DailyReward : MonoBehaviour
{
	//COINS FOR DAY 1, 2, ... IN A ROW
	public int[] rewards;

	public static DailyReward instance;

	void Awake()
	{
		instance = this;
		if (rewards == null)
			rewards = new int[0];
	}

	void Start()
	{
		StartCoroutine(OpenWhenLoaded());
	}

	IEnumerator OpenWhenLoaded()
	{
		while (PatternSystem.instance == null || !PatternSystem.instance.GetLoadingComplete())
			yield return null;

		if (IsRewardDue())
			GUIControllerGP.instance.OpenDailyReward(GetCoins(GetDay()));
	}

	static string DateString(int daysFromToday)
	{
		return System.DateTime.Now.Date.AddDays(daysFromToday).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
	}

	//DAY IN A ROW THE NEXT REWARD BELONGS TO
	int GetDay()
	{
		// The streak grows only if the last claim was yesterday, and it stops at the last entry:
		// saved day 3 gives day 4 with five rewards, and stays at day 3 with three rewards.
		if (GameData.LoadDailyRewardDate() == DateString(-1))
			return Mathf.Min(GameData.LoadDailyRewardDay() + 1, rewards.Length);
		return 1;
	}

	int GetCoins(int day)
	{
		// Day 0 or an empty rewards array yields 0 coins.
		return day >= 1 && day <= rewards.Length ? rewards[day - 1] : 0;
	}

	public bool IsRewardDue()
	{
		return GameData.LoadDailyRewardDate() != DateString(0);
	}

	public void GiveReward()
	{
		if (!IsRewardDue())
			return;

		int day = GetDay();
		ShopCharacter.instance.AddCoins(GetCoins(day));
		GameData.SaveDailyRewardDate(DateString(0));
		GameData.SaveDailyRewardDay(day);
		GameData.SaveToDisk();
	}
}
