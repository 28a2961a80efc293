using UnityEngine;
using System.Globalization;

public class DailyMission : MonoBehaviour
{
	//THE DAY'S MISSION: A DISTANCE RUN TODAY
	public string description;
	public float goal;
	public int reward;

	public static DailyMission instance;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		if (!IsToday())
		{
			GameData.SaveDailyMissionDate(Today());
			GameData.SaveDailyMissionStart(Missions.instance.totalDistance);
			GameData.SaveDailyMissionRewarded(false);
			GameData.SaveToDisk();
		}
	}

	static string Today()
	{
		return System.DateTime.Now.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
	}

	//UNTIL UPDATE STARTS A NEW DAY, THE SAVED STATE IS AN OLD DAY'S: NOTHING RUN, NOTHING GIVEN
	bool IsToday()
	{
		return GameData.LoadDailyMissionDate() == Today();
	}

	public float GetProgress()
	{
		if (!IsToday())
			return 0f;
		return Mathf.Clamp(Missions.instance.totalDistance - GameData.LoadDailyMissionStart(), 0f, goal);
	}

	public bool IsDone()
	{
		return IsToday() && GetProgress() >= goal;
	}

	public bool IsRewarded()
	{
		return IsToday() && GameData.LoadDailyMissionRewarded();
	}

	public void GiveReward()
	{
		if (!IsDone() || IsRewarded())
			return;

		ShopCharacter.instance.AddCoins(reward);
		GameData.SaveDailyMissionRewarded(true);
		GameData.SaveToDisk();
	}
}
