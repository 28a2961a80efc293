/*
 * Owns the menu and in-race panels and shows values that other components push in or that it reads
 * from GameData, Missions, DailyMission and ShopCharacter. Game code calls its public methods to
 * switch screens, set labels and run the timed parts: the race-start delay in Replay, the
 * pause-resume countdown, the magic box popup and the expiring score and item messages. Awake
 * hides the panels, Start shows the main menu, and mission views refresh again once the pattern
 * system has loaded.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;

public class GUIControllerGP : MonoBehaviour
{
	public static GUIControllerGP instance;

	[HideInInspector]
	public bool noMusicyesSound = false;
	[HideInInspector]
	public bool socialNetworkReward = false;
	public bool facebookInstalled = false;
	public bool twitterInstalled = false;
	public bool googlePlusInstalled = false;

	public float boxScreenTime = 2f;
	public float messageTime = 1f;
	public float raceStartTime = 0.5f;

	//INITIAL SCREEN (SHOWROOM)
	public GameObject initialPanel;
	public UILabel totalCoins, totalBills, highScore;
	public UILabel carCost;
	public UIButton buyCarButton;
	public UILabel nitroBar, magnetBar, multScoreBar;
	public GameObject dailyMissionAlert;

	//SHOP
	public GameObject shopPanel;
	public GameObject upgradeItemsTab, singleUseItemsTab;
	public UILabel shopTotalCoins, shopTotalBills;
	public UILabel shopNitroBar, shopMagnetBar, shopMultScoreBar;
	public UILabel nitroCost, magnetCost, multScoreCost;
	public UILabel boxCost, impulseCost, shieldCost, fullMultiplyCost;
	public UILabel impulseAmount, shieldAmount, fullMultiplyAmount;
	public UILabel noAdsShop;
	public UIButton noAdsBttShop;
	public UILabel coinsx2Shop;
	public UIButton coinsx2BttShop;

	//MAGIC BOX
	public GameObject boxPanel;
	public UILabel boxItem, boxAmount;

	//COINS AND BILLS
	public GameObject coinsAndBillsPanel;
	public UILabel noAdsBuyCoins;
	public UIButton noAdsBttBuyCoins;
	public UILabel coinsx2BuyCoins;
	public UIButton coinsx2BttBuyCoins;
	public GameObject[] buyCoinsButtons, buyBillsButtons;

	//OPTIONS
	public GameObject optionsPanel;
	public UILabel language, soundLabel;
	public UIButton facebookButton, twitterButton, googlePlusButton;

	//MISSIONS
	public GameObject missionsPanel;
	public UILabel[] missionTexts, missionPrices;
	public UIButton[] buyMissionButtons;
	public UILabel scoreMultiplier;

	//DAILY REWARD
	public GameObject dailyRewardPanel;
	public UILabel dailyRewardCoins;

	//DAILY MISSION
	public GameObject dailyMissionPanel;
	public UILabel dailyMissionText, dailyMissionProgress, dailyMissionReward, dailyMissionState;
	public UIButton doDailyMissionButton;

	//NEWS
	public GameObject newsPanel;
	public UILabel newsText;

	//PLAY HUD
	public GameObject playPanel;
	public GameObject playGUI1, playGUI2;
	public UILabel score, coins, bills, scoreAdd, itemUsed;
	public UILabel hudImpulseAmount, hudShieldAmount, hudFullMultiplyAmount;
	public GameObject goAnim;

	//PAUSE
	public GameObject pausePanel;
	public UILabel resumeCountDown;

	//SAVE ME
	public GameObject saveMePanel;
	public UILabel saveMeCost, saveMeCountDown;

	//SCORE
	public GameObject scorePanel;
	public UILabel scoreScore, scoreCoins, scoreBills, scoreHighScore;
	public GameObject cameraScore;

	bool resuming = false;
	int resumeSeconds;
	float scoreAddEnd = -1f;
	float itemUsedEnd = -1f;
	string carCostText = "";

	void Awake()
	{
		instance = this;

		// The listed panels start hidden and only the first HUD layout is shown, so each listed
		// object must be assigned in the inspector.
		GameObject[] hidden = {shopPanel, boxPanel, coinsAndBillsPanel, optionsPanel, missionsPanel, dailyRewardPanel,
			dailyMissionPanel, newsPanel, playPanel, pausePanel, saveMePanel, scorePanel, cameraScore, goAnim, playGUI2, dailyMissionAlert};
		foreach (GameObject go in hidden)
			go.SetActive(false);
		playGUI1.SetActive(true);
	}

	void Start()
	{
		UpdateSoundBtt();
		if (GameData.LoadNoAds())
			ShowPurchased(noAdsShop, noAdsBuyCoins, noAdsBttShop, noAdsBttBuyCoins);
		if (GameData.LoadCoinsx2())
			ShowPurchased(coinsx2Shop, coinsx2BuyCoins, coinsx2BttShop, coinsx2BttBuyCoins);
		language.text = LocalizationManager.CurrentLanguage;
		scoreAdd.text = "";
		itemUsed.text = "";

		ShowGuiMM(true);

		// When AppEventHandler reports the first run of a new version, the news panel shows the
		// bundle version until CloseNews runs the version update and saves.
		if (AppEventHandler.FirstTimeNewVersion())
		{
			newsText.text = "Version " + AppEventHandler.bundleVersion;
			newsPanel.SetActive(true);
		}
		// With no saved bundle version, the version update runs and is saved right away instead of
		// waiting for CloseNews.
		if (GameData.LoadBundleVersion() == "")
		{
			AppEventHandler.UpdateToNewVersion();
			GameData.SaveToDisk();
		}

		StartCoroutine(ShowWhenLoaded());
	}

	IEnumerator ShowWhenLoaded()
	{
		// Polls once per frame until the pattern system exists and reports loading complete, and
		// only then refreshes the mission and daily mission views.
		while (PatternSystem.instance == null || !PatternSystem.instance.GetLoadingComplete())
			yield return null;
		UpdateMissions();
		UpdateDailyMissionRewardAlert();
	}

	void Update()
	{
		// HUD counters refresh every frame only while the play panel is up and a race runs;
		// distance is truncated, so 123.9 shows 123.
		if (playPanel.activeSelf && GameAttribute.gameAttribute != null && GameAttribute.gameAttribute.isPlaying)
		{
			score.text = ((int)GameAttribute.gameAttribute.distance).ToString();
			coins.text = GameAttribute.gameAttribute.coin.ToString();
			bills.text = GameAttribute.gameAttribute.bill.ToString();
		}
		// An end time of -1 means no clear is pending; otherwise the message is blanked on the
		// first frame at or after that time.
		if (scoreAddEnd > 0 && Time.time >= scoreAddEnd)
		{
			scoreAdd.text = "";
			scoreAddEnd = -1f;
		}
		if (itemUsedEnd > 0 && Time.time >= itemUsedEnd)
		{
			itemUsed.text = "";
			itemUsedEnd = -1f;
		}
	}

	/// <summary>
	/// Marks a one-time purchase as owned on both the shop and the buy-coins screen, since each
	/// offer appears on both.
	/// </summary>
	void ShowPurchased(UILabel shop, UILabel buyCoins, UIButton bttShop, UIButton bttBuyCoins)
	{
		bttShop.isEnabled = false;
		bttBuyCoins.isEnabled = false;
		shop.text = ShopCharacter.textPurchased;
		buyCoins.text = ShopCharacter.textPurchased;
		shop.color = Color.gray;
		buyCoins.color = Color.gray;
	}

	/// <summary>
	/// Appends the currency word for coin and bill prices and returns any other price type
	/// unchanged; for example, 250 with Coin gives 250 coins.
	/// </summary>
	static string PriceText(string price, ShopCharacter.PriceType priceType)
	{
		if (priceType == ShopCharacter.PriceType.Coin)
			return price + " coins";
		if (priceType == ShopCharacter.PriceType.Bill)
			return price + " horseshoes";
		return price;
	}

	static string PriceText(int price, ShopCharacter.PriceType priceType)
	{
		return PriceText(price.ToString(), priceType);
	}

	//SCREENS
	public void InitialScreen(bool show)
	{
		shopPanel.SetActive(false);
		initialPanel.SetActive(show);
	}

	public void ShopScreen()
	{
		initialPanel.SetActive(false);
		shopPanel.SetActive(true);
		ShowUpgradeItemsShop();
		UpdateUpgradeBars();
	}

	public void ShowUpgradeItemsShop()
	{
		upgradeItemsTab.SetActive(true);
		singleUseItemsTab.SetActive(false);
	}

	public void ShowSingleUseItemsShop()
	{
		upgradeItemsTab.SetActive(false);
		singleUseItemsTab.SetActive(true);
	}

	public bool IsInitialScreen() { return initialPanel.activeSelf; }
	public bool IsShopScreen() { return shopPanel.activeSelf; }

	/// <summary>
	/// Showing the menu also reloads coins, bills and high score from GameData, so the labels match
	/// the saved totals after a race.
	/// </summary>
	public void ShowGuiMM(bool show)
	{
		InitialScreen(show);
		if (show)
		{
			SetTotalCoins(GameData.LoadCoin());
			SetTotalBills(GameData.LoadBill());
			SetHighScore(GameData.LoadHighScore());
			UpdateMissions();
			UpdateDailyMissionRewardAlert();
		}
	}

	public void HideGuiGP()
	{
		// Stopping the string-started countdown keeps it from calling GameAttribute.Resume after
		// the race screens are gone.
		StopCoroutine("ResumeCountDown");
		resuming = false;
		playPanel.SetActive(false);
		pausePanel.SetActive(false);
		saveMePanel.SetActive(false);
		scorePanel.SetActive(false);
	}

	public void OpenOptions() { optionsPanel.SetActive(true); }
	public void CloseOptions() { optionsPanel.SetActive(false); }
	public bool IsOptionsActive() { return optionsPanel.activeSelf; }

	public void OpenCoinsAndBills() { coinsAndBillsPanel.SetActive(true); }
	public void CloseCoinsAndBills() { coinsAndBillsPanel.SetActive(false); }
	public bool IsCoinsAndBillsActive() { return coinsAndBillsPanel.activeSelf; }

	public void OpenMissions()
	{
		UpdateMissions();
		missionsPanel.SetActive(true);
	}

	public void CloseMissions() { missionsPanel.SetActive(false); }
	public bool IsMissionsOpen() { return missionsPanel.activeSelf; }

	public void OpenDailyReward(int coinsReward)
	{
		dailyRewardCoins.text = "+" + PriceText(coinsReward, ShopCharacter.PriceType.Coin);
		dailyRewardPanel.SetActive(true);
	}

	public void CloseDailyReward() { dailyRewardPanel.SetActive(false); }
	public bool IsDailyRewardOpen() { return dailyRewardPanel.activeSelf; }

	public void OpenDailyMission()
	{
		DailyMission mission = DailyMission.instance;
		dailyMissionText.text = mission.description;
		// Progress and goal are cast to whole numbers, so 123.7 of 500 shows 123/500.
		dailyMissionProgress.text = (int)mission.GetProgress() + "/" + (int)mission.goal;
		dailyMissionReward.text = "+" + PriceText(mission.reward, ShopCharacter.PriceType.Coin);
		UpdateDailyMissionRewardAlert();
		dailyMissionPanel.SetActive(true);
	}

	public void CloseDailyMission() { dailyMissionPanel.SetActive(false); }
	public bool IsDailyMissionOpen() { return dailyMissionPanel.activeSelf; }

	public void UpdateDailyMissionRewardAlert()
	{
		DailyMission mission = DailyMission.instance;
		// The alert and collect button are enabled only when today's mission is done and not yet
		// paid; the state text checks collected first, then due.
		bool due = mission.IsDone() && !mission.IsRewarded();
		dailyMissionAlert.SetActive(due);
		doDailyMissionButton.isEnabled = due;
		if (mission.IsRewarded())
			dailyMissionState.text = "Reward collected";
		else if (due)
			dailyMissionState.text = "Done! Collect your reward";
		else
			dailyMissionState.text = "In progress";
	}

	public void CloseNews()
	{
		newsPanel.SetActive(false);
		AppEventHandler.UpdateToNewVersion();
		GameData.SaveToDisk();
	}

	//MAGIC BOX
	public void OpenBoxScreen()
	{
		// UseBox picks the item and amount; any item outside the four named cases is labelled
		// Horseshoes.
		ShopCharacter.BoxItemInfo info = ShopCharacter.instance.UseBox();
		switch (info.item)
		{
			case ShopCharacter.BoxItem.Impulse: boxItem.text = "Impulse"; break;
			case ShopCharacter.BoxItem.Shield: boxItem.text = "Shield"; break;
			case ShopCharacter.BoxItem.FullMultiply: boxItem.text = "Full multiply"; break;
			case ShopCharacter.BoxItem.Coin: boxItem.text = "Coins"; break;
			default: boxItem.text = "Horseshoes"; break;
		}
		boxAmount.text = "+" + info.amount;
		boxPanel.SetActive(true);
		// Restarting the close timer keeps the popup up for boxScreenTime after the latest
		// opening, not the first one.
		StopCoroutine("CloseBoxScreen");
		StartCoroutine("CloseBoxScreen");
	}

	IEnumerator CloseBoxScreen()
	{
		yield return new WaitForSeconds(boxScreenTime);
		boxPanel.SetActive(false);
	}

	public bool IsBoxScreenOpen() { return boxPanel.activeSelf; }

	//LABELS
	public void SetTotalCoins(int amount)
	{
		totalCoins.text = amount.ToString();
		shopTotalCoins.text = amount.ToString();
	}

	public void SetTotalBills(int amount)
	{
		totalBills.text = amount.ToString();
		shopTotalBills.text = amount.ToString();
	}

	public void SetHighScore(int value)
	{
		highScore.text = value.ToString();
		scoreHighScore.text = value.ToString();
	}

	public void SetNitroCost(int price, ShopCharacter.PriceType priceType) { nitroCost.text = PriceText(price, priceType); }
	public void SetMagnetCost(int price, ShopCharacter.PriceType priceType) { magnetCost.text = PriceText(price, priceType); }
	public void SetMultScoreCost(int price, ShopCharacter.PriceType priceType) { multScoreCost.text = PriceText(price, priceType); }
	public void SetBoxCost(int price, ShopCharacter.PriceType priceType) { boxCost.text = PriceText(price, priceType); }
	public void SetImpulseCost(int price, ShopCharacter.PriceType priceType) { impulseCost.text = PriceText(price, priceType); }
	public void SetShieldCost(int price, ShopCharacter.PriceType priceType) { shieldCost.text = PriceText(price, priceType); }
	public void SetFullMultiplyCost(int price, ShopCharacter.PriceType priceType) { fullMultiplyCost.text = PriceText(price, priceType); }

	public void SetCarCost(string priceText, ShopCharacter.PriceType priceType)
	{
		// The formatted price is kept so ShowCarCost(true) can restore it after the label has
		// shown Unlocked.
		carCostText = PriceText(priceText, priceType);
		carCost.text = carCostText;
	}

	public void ShowCarCost(bool show)
	{
		carCost.text = show ? carCostText : "Unlocked";
		buyCarButton.isEnabled = show;
	}

	public void SetImpulseAmount(int amount)
	{
		impulseAmount.text = amount.ToString();
		hudImpulseAmount.text = amount.ToString();
	}

	public void SetShieldAmount(int amount)
	{
		shieldAmount.text = amount.ToString();
		hudShieldAmount.text = amount.ToString();
	}

	public void SetFullMultiplyAmount(int amount)
	{
		fullMultiplyAmount.text = amount.ToString();
		hudFullMultiplyAmount.text = amount.ToString();
	}

	public void UpdateUpgradeBars()
	{
		UpdateUpgradeBars("Nitro");
		UpdateUpgradeBars("Magnet");
		UpdateUpgradeBars("MultScore");
		// The cost coroutine is started on ShopCharacter itself, so it runs under that component
		// rather than this one.
		ShopCharacter.instance.StartCoroutine(ShopCharacter.instance.SetUpgradeItemsCost());
	}

	public void UpdateUpgradeBars(string item)
	{
		ShopCharacter shop = ShopCharacter.instance;
		// Levels come from the currently selected character; an item name other than the three
		// known ones changes nothing.
		ShopCharacter.CharacterData player = shop.players[shop.GetIndexSelect()];
		if (item == "Nitro")
			UpdateUpgradeBar(nitroBar, shopNitroBar, player.nitroLevel, shop.nitroLevels);
		else if (item == "Magnet")
			UpdateUpgradeBar(magnetBar, shopMagnetBar, player.magnetLevel, shop.magnetLevels);
		else if (item == "MultScore")
			UpdateUpgradeBar(multScoreBar, shopMultScoreBar, player.multScoreLevel, shop.multScoreLevels);
	}

	void UpdateUpgradeBar(UILabel bar, UILabel shopBar, int level, ShopCharacter.ItemData[] levels)
	{
		// Shows the level over the number of level entries, so level 2 with five entries gives
		// 2/5, and copies the text to the shop bar.
		bar.text = level + "/" + levels.Length;
		shopBar.text = bar.text;
	}

	public void UpdateMissions()
	{
		// The labels show a window of consecutive missions starting at the current group's first
		// one; with three labels and a first index of 6, the slots show missions 6, 7 and 8.
		int first = Missions.instance.GetFirstMissionInGroup();
		for (int n = 0; n < missionTexts.Length; n++)
		{
			int i = first + n;
			// Slots past the end of the mission list get blank text and a disabled buy button.
			bool exists = i < Missions.instance.missions.Length;
			bool done = exists && Missions.instance.IsMissionDone(i);
			if (!exists)
				missionTexts[n].text = "";
			else if (done)
				missionTexts[n].text = Missions.instance.missions[i].description + " - DONE";
			else
				missionTexts[n].text = Missions.instance.missions[i].description + " " +
					(int)Mathf.Min(Missions.instance.GetMissionProgress(i), Missions.instance.missions[i].goal) + "/" + (int)Missions.instance.missions[i].goal;

			// A mission can be bought only while it is unfinished and only if missionPrice has an
			// entry at the same index.
			bool canBuy = exists && !done && i < ShopCharacter.instance.missionPrice.Length;
			buyMissionButtons[n].isEnabled = canBuy;
			missionPrices[n].text = canBuy ? PriceText(ShopCharacter.instance.missionPrice[i], ShopCharacter.PriceType.Coin) : "";
		}
		scoreMultiplier.text = "x" + Missions.instance.GetScoreMultiplyReward();
	}

	public void UpdateSoundBtt()
	{
		soundLabel.text = GameData.LoadSound() ? "Sound ON" : "Sound OFF";
	}

	public void DisableFacebookButton() { facebookButton.isEnabled = false; }
	public void DisableTwitterButton() { twitterButton.isEnabled = false; }
	public void DisableGooglePlusButton() { googlePlusButton.isEnabled = false; }

	//PLAY
	public IEnumerator Replay()
	{
		// Must be run as a coroutine: it hides the menus, clears the HUD, shows the play panel and
		// plays the start animations for raceStartTime seconds before starting the race.
		initialPanel.SetActive(false);
		shopPanel.SetActive(false);
		optionsPanel.SetActive(false);
		coinsAndBillsPanel.SetActive(false);
		missionsPanel.SetActive(false);
		dailyMissionPanel.SetActive(false);
		scorePanel.SetActive(false);
		cameraScore.SetActive(false);
		scoreAdd.text = "";
		itemUsed.text = "";
		score.text = coins.text = bills.text = "";
		playPanel.SetActive(true);

		ShopCharacter.instance.StartAnimation();
		ShopCharacter.instance.StartEnemyAnimation();
		yield return new WaitForSeconds(raceStartTime);
		ShopCharacter.instance.EndAnimation();
		ShopCharacter.instance.EndEnemyAnimation();

		// The go animation appears only during the tutorial, and FinishTutorial hides it again.
		GameController.instace.StartPlaying();
		if (GameController.instace.IsDoingTutorial())
			goAnim.SetActive(true);
	}

	public bool IsPanelPlayActive() { return playPanel.activeSelf; }

	public void changePlayGUI()
	{
		// Swaps which of the two HUD layouts is visible, using the first layout's current state.
		bool first = playGUI1.activeSelf;
		playGUI1.SetActive(!first);
		playGUI2.SetActive(first);
	}

	public void ScoreAdd(string text, bool stay)
	{
		scoreAdd.text = text;
		// With stay, the text remains until replaced, because -1 turns off the clear in Update;
		// otherwise it clears after messageTime.
		scoreAddEnd = stay ? -1f : Time.time + messageTime;
	}

	void ShowItemUsed(string item)
	{
		itemUsed.text = item + "!";
		// Each call restarts the messageTime window, so a newer item's name replaces the older
		// one.
		itemUsedEnd = Time.time + messageTime;
	}

	public void UseSingleUseItem1()
	{
		// Counts are read back from ShopCharacter after use, which updates both the shop and the
		// HUD labels.
		SetImpulseAmount(ShopCharacter.instance.GetImpulsesOwned());
		ShowItemUsed("Impulse");
	}

	public void UseSingleUseItem2()
	{
		SetShieldAmount(ShopCharacter.instance.GetShieldsOwned());
		ShowItemUsed("Shield");
	}

	public void UseSingleUseItem3()
	{
		SetFullMultiplyAmount(ShopCharacter.instance.GetFullMultiplysOwned());
		ShowItemUsed("Full multiply");
	}

	//PAUSE
	public void Pause()
	{
		// Cancels a running resume countdown, so pausing during it starts over from a fresh pause
		// screen.
		StopCoroutine("ResumeCountDown");
		resuming = false;
		resumeCountDown.text = "";
		pausePanel.SetActive(true);
		GameAttribute.gameAttribute.Pause();
	}

	public void Resume(int seconds)
	{
		// Stopping first keeps a repeated Resume from running two countdowns at once. If the game
		// is not paused there is nothing to count down, so the pause screen just closes.
		StopCoroutine("ResumeCountDown");
		if (!GameAttribute.gameAttribute.pause)
		{
			resuming = false;
			resumeCountDown.text = "";
			pausePanel.SetActive(false);
			return;
		}
		resumeSeconds = seconds;
		StartCoroutine("ResumeCountDown");
	}

	IEnumerator ResumeCountDown()
	{
		resuming = true;
		pausePanel.SetActive(true);
		// Resume(3) shows 3, 2 and 1 for one second each before GameAttribute.Resume is called.
		for (int i = resumeSeconds; i > 0; i--)
		{
			resumeCountDown.text = i.ToString();
			yield return new WaitForSeconds(1f);
			//SUSPENDED AGAIN: WAIT FOR THE NEXT RESUME
			if (GameAttribute.gameAttribute.suspended)
			{
				// Leaves the pause panel showing, so the next Resume call restarts the count.
				resuming = false;
				yield break;
			}
		}
		resumeCountDown.text = "";
		pausePanel.SetActive(false);
		resuming = false;
		GameAttribute.gameAttribute.Resume();
	}

	public bool IsResuming() { return resuming; }

	//SAVE ME
	public void SaveMeOn(int cost)
	{
		saveMeCost.text = PriceText(cost, ShopCharacter.PriceType.Bill);
		saveMeCountDown.text = "";
		playPanel.SetActive(false);
		saveMePanel.SetActive(true);
	}

	public void SaveMeOff()
	{
		if (saveMePanel.activeSelf)
		{
			saveMePanel.SetActive(false);
			// Returns to the play HUD only if the race has not already moved on to the score
			// screen.
			if (!scorePanel.activeSelf)
				playPanel.SetActive(true);
		}
	}

	public void SetSaveMeCountDown(int seconds)
	{
		saveMeCountDown.text = seconds.ToString();
	}

	public bool IsSaveMeScreen() { return saveMePanel.activeSelf; }

	//SCORE
	public void ShowScore(int scoreValue, int coinsValue, int billsValue)
	{
		playPanel.SetActive(false);
		pausePanel.SetActive(false);
		saveMePanel.SetActive(false);
		scoreScore.text = scoreValue.ToString();
		scoreCoins.text = coinsValue.ToString();
		scoreBills.text = billsValue.ToString();
		// Shows the larger of this run's score and the saved high score.
		scoreHighScore.text = Mathf.Max(scoreValue, GameData.LoadHighScore()).ToString();
		scorePanel.SetActive(true);
	}

	public bool IsScoreActive() { return scorePanel.activeSelf; }
}
