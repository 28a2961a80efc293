/*
 * Keeps the game's saved values in PlayerPrefs under fixed keys, with per-horse and per-mission
 * values keyed by appending an index. Booleans are stored as 1 or 0, and each loader supplies its
 * own default for a missing key. Callers make a group of Save calls and then call SaveToDisk, so
 * the group is flushed together.
 */
using UnityEngine;

public static class GameData
{
	static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	static bool GetBool(string key, bool defaultValue)
	{
		// Any stored number other than 1 reads as false, and a missing key reads as the given
		// default.
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
	}

	public static void SaveToDisk()
	{
		// Flushes all pending PlayerPrefs changes in one call.
		PlayerPrefs.Save();
	}

	//TOTALS
	public static void SaveCoin(int coins) { PlayerPrefs.SetInt("Coins", coins); }
	public static int LoadCoin() { return PlayerPrefs.GetInt("Coins", 0); }

	public static void SaveBill(int bills) { PlayerPrefs.SetInt("Bills", bills); }
	public static int LoadBill() { return PlayerPrefs.GetInt("Bills", 0); }

	public static void SaveHighScore(int score) { PlayerPrefs.SetInt("HighScore", score); }
	public static int LoadHighScore() { return PlayerPrefs.GetInt("HighScore", 0); }

	//OPTIONS
	public static void SaveSound(bool on) { SetBool("Sound", on); }
	/// <summary>
	/// Sound defaults to on when nothing is saved.
	/// </summary>
	public static bool LoadSound() { return GetBool("Sound", true); }

	public static void SaveTutorial(bool toDo) { SetBool("Tutorial", toDo); }
	/// <summary>
	/// The tutorial flag starts as true, so races run the tutorial until GameController saves
	/// false.
	/// </summary>
	public static bool LoadTutorial() { return GetBool("Tutorial", true); }

	//HORSES
	public static void SaveUnlockCar(bool unlocked, int index) { SetBool("UnlockCar" + index, unlocked); }
	/// <summary>
	/// Keys take the index directly, so index 2 reads UnlockCar2; a horse with nothing saved reads
	/// as locked.
	/// </summary>
	public static bool LoadUnlockCar(int index) { return GetBool("UnlockCar" + index, false); }

	public static void SaveNitroLevel(int level, int player) { PlayerPrefs.SetInt("NitroLevel" + player, level); }
	/// <summary>
	/// Upgrade levels are stored per horse index and start at 0.
	/// </summary>
	public static int LoadNitroLevel(int player) { return PlayerPrefs.GetInt("NitroLevel" + player, 0); }

	public static void SaveMagnetLevel(int level, int player) { PlayerPrefs.SetInt("MagnetLevel" + player, level); }
	public static int LoadMagnetLevel(int player) { return PlayerPrefs.GetInt("MagnetLevel" + player, 0); }

	public static void SaveMultScoreLevel(int level, int player) { PlayerPrefs.SetInt("MultScoreLevel" + player, level); }
	public static int LoadMultScoreLevel(int player) { return PlayerPrefs.GetInt("MultScoreLevel" + player, 0); }

	public static void SavePlayer3CrossVersion(int player) { PlayerPrefs.SetInt("Player3CrossVersion", player); }
	public static void SavePlayer4CrossVersion(int player) { PlayerPrefs.SetInt("Player4CrossVersion", player); }

	//SINGLE USE ITEMS
	public static void SaveShields(int amount) { PlayerPrefs.SetInt("Shields", amount); }
	public static int LoadShields() { return PlayerPrefs.GetInt("Shields", 0); }

	public static void SaveImpulses(int amount) { PlayerPrefs.SetInt("Impulses", amount); }
	public static int LoadImpulses() { return PlayerPrefs.GetInt("Impulses", 0); }

	public static void SaveFullMultiplys(int amount) { PlayerPrefs.SetInt("FullMultiplys", amount); }
	public static int LoadFullMultiplys() { return PlayerPrefs.GetInt("FullMultiplys", 0); }

	//STORE
	public static void SaveNoAds(bool bought) { SetBool("NoAds", bought); }
	public static bool LoadNoAds() { return GetBool("NoAds", false); }

	public static void SaveCoinsx2(bool bought) { SetBool("Coinsx2", bought); }
	public static bool LoadCoinsx2() { return GetBool("Coinsx2", false); }

	public static void SavePackageToBuy(string package) { PlayerPrefs.SetString("PackageToBuy", package); }
	public static string LoadPackageToBuy() { return PlayerPrefs.GetString("PackageToBuy", ""); }

	public static void SaveBuyingNutsFromSaveMe(bool buying) { SetBool("BuyingNutsFromSaveMe", buying); }
	public static bool LoadBuyingNutsFromSaveMe() { return GetBool("BuyingNutsFromSaveMe", false); }

	//SOCIAL
	public static void SavePlayerConnected(bool connected) { SetBool("PlayerConnected", connected); }
	public static bool LoadPlayerConnected() { return GetBool("PlayerConnected", false); }

	public static void SaveShowingLeaderboard(bool showing) { SetBool("ShowingLeaderboard", showing); }
	public static bool LoadShowingLeaderboard() { return GetBool("ShowingLeaderboard", false); }

	public static bool LoadShowingMoreGames() { return GetBool("ShowingMoreGames", false); }

	public static string LoadNameIconUpCrossPromotion() { return PlayerPrefs.GetString("NameIconUpCrossPromotion", ""); }
	public static string LoadUrlIconUpCrossPromotion() { return PlayerPrefs.GetString("UrlIconUpCrossPromotion", ""); }
	public static string LoadNameIconDownCrossPromotion() { return PlayerPrefs.GetString("NameIconDownCrossPromotion", ""); }
	public static string LoadUrlIconDownCrossPromotion() { return PlayerPrefs.GetString("UrlIconDownCrossPromotion", ""); }

	//VERSION
	public static void SaveBundleVersion(string version) { PlayerPrefs.SetString("BundleVersion", version); }
	public static string LoadBundleVersion() { return PlayerPrefs.GetString("BundleVersion", ""); }

	//MISSIONS
	public static void SaveMissionDone(int index, bool done) { SetBool("MissionDone" + index, done); }
	public static bool LoadMissionDone(int index) { return GetBool("MissionDone" + index, false); }

	public static void SaveTotalMagicBoxes(int amount) { PlayerPrefs.SetInt("TotalMagicBoxes", amount); }
	public static int LoadTotalMagicBoxes() { return PlayerPrefs.GetInt("TotalMagicBoxes", 0); }

	/// <summary>
	/// Copies the mission counters into PlayerPrefs and does nothing when no Missions object
	/// exists; distance is stored as a float, so fractional distance is kept.
	/// </summary>
	public static void SaveMissionsAttributes()
	{
		Missions missions = Missions.instance;
		if (missions == null)
			return;
		PlayerPrefs.SetFloat("TotalDistance", missions.totalDistance);
		SaveTotalMagicBoxes(missions.totalMagicBoxes);
		PlayerPrefs.SetInt("TotalImpulses", missions.totalImpulses);
		PlayerPrefs.SetInt("TotalShields", missions.totalShields);
		PlayerPrefs.SetInt("TotalFullMultiplys", missions.totalFullMultiplys);
	}

	public static void LoadMissionsAttributes()
	{
		Missions missions = Missions.instance;
		if (missions == null)
			return;
		// Overwrites the in-memory counters with the saved ones, using zero where nothing was
		// saved.
		missions.totalDistance = PlayerPrefs.GetFloat("TotalDistance", 0f);
		missions.totalMagicBoxes = LoadTotalMagicBoxes();
		missions.totalImpulses = PlayerPrefs.GetInt("TotalImpulses", 0);
		missions.totalShields = PlayerPrefs.GetInt("TotalShields", 0);
		missions.totalFullMultiplys = PlayerPrefs.GetInt("TotalFullMultiplys", 0);
	}

	//DAILY REWARD AND DAILY MISSION
	public static void SaveDailyRewardDate(string date) { PlayerPrefs.SetString("DailyRewardDate", date); }
	/// <summary>
	/// Dates are stored as the yyyy-MM-dd strings that DailyReward and DailyMission compare against
	/// today.
	/// </summary>
	public static string LoadDailyRewardDate() { return PlayerPrefs.GetString("DailyRewardDate", ""); }

	public static void SaveDailyRewardDay(int day) { PlayerPrefs.SetInt("DailyRewardDay", day); }
	/// <summary>
	/// The streak day of the last claim, which defaults to 0.
	/// </summary>
	public static int LoadDailyRewardDay() { return PlayerPrefs.GetInt("DailyRewardDay", 0); }

	public static void SaveDailyMissionDate(string date) { PlayerPrefs.SetString("DailyMissionDate", date); }
	public static string LoadDailyMissionDate() { return PlayerPrefs.GetString("DailyMissionDate", ""); }

	public static void SaveDailyMissionStart(float distance) { PlayerPrefs.SetFloat("DailyMissionStart", distance); }
	/// <summary>
	/// The total distance recorded when the daily mission's day began; DailyMission computes
	/// progress as the current total minus this value.
	/// </summary>
	public static float LoadDailyMissionStart() { return PlayerPrefs.GetFloat("DailyMissionStart", 0f); }

	public static void SaveDailyMissionRewarded(bool rewarded) { SetBool("DailyMissionRewarded", rewarded); }
	/// <summary>
	/// Whether the daily mission reward was paid; DailyMission sets it back to false when a new day
	/// starts.
	/// </summary>
	public static bool LoadDailyMissionRewarded() { return GetBool("DailyMissionRewarded", false); }
}
