/*
 * Unity UI button handlers that route clicks from the main menu, shop, options and gameplay
 * screens to shared singletons such as GUIControllerGP, ShopCharacter, GameController,
 * GameAttribute, GameData and Bridge. Most click handlers first check
 * PatternSystem.instance.GetLoadingComplete(), so clicks made while loading is unfinished do
 * nothing. Store purchases set ShopCharacter.instance.buying and then call the static
 * Bridge.buyProduct. Saved values go through GameData, with SaveToDisk called after the changes
 * that must persist. The leaderboard sign-in and save-me purchase flows show a Dialog and finish
 * their work in private callbacks subscribed to its OnComplete.
 */
using UnityEngine;
using I2.Loc;
using AlleTro;

public class GUICallbacks : MonoBehaviour {
	/// <summary>
	/// Static handle assigned in Awake; if more than one GUICallbacks exists, the one that awakes
	/// last is kept.
	/// </summary>
	public static GUICallbacks instance;

	/// <summary>
	/// Scene-assigned reference used here only for analytics logging; store, mail, share and URL
	/// calls go through Bridge's static members instead.
	/// </summary>
	public Bridge bridge;
	
	void Awake()
	{
		instance = this;
	}

	void Start(){
		// Applies the saved sound setting at startup: when the saved flag is false the audio
		// listener is paused, otherwise the pause state is left untouched.
		if (!GameData.LoadSound()) {
			AppEventHandler.AudioListenerPause(true);
		}
	}

	public void OnClickMMChangeLanguage()
	{
		// Moves to the next language in GetAllLanguages order and wraps to index 0 after the last.
		// With three languages and the current one at index 2, found becomes 3 and is reset to 0.
		// If the current language is not in the list, IndexOf gives -1 and the first language is
		// chosen.
		int found = LocalizationManager.GetAllLanguages().IndexOf(LocalizationManager.CurrentLanguage);
		found++;
		if(found >= LocalizationManager.GetAllLanguages().Count){
			found = 0;
		}
		LocalizationManager.CurrentLanguage = LocalizationManager.GetAllLanguages()[found];


		// Shows the new current language on the menu label.
		GUIControllerGP.instance.language.text = LocalizationManager.CurrentLanguage;
	}

	public void OnClickMMTestButtonSound()
	{
		// The two music sources are toggled separately: a volume of exactly 0 goes to 0.8 and any
		// other value goes to 0. noMusicyesSound follows musicSound only.
		if (SoundManager.instance.musicSound.volume == 0)
		{
			SoundManager.instance.musicSound.volume = 0.8f;
			GUIControllerGP.instance.noMusicyesSound = false;

		}
		else 
		{
			SoundManager.instance.musicSound.volume = 0;
			GUIControllerGP.instance.noMusicyesSound  = true;
		} 

		if (SoundManager.instance.musicNitro.volume == 0)
			SoundManager.instance.musicNitro.volume = 0.8f;
		else 
			SoundManager.instance.musicNitro.volume = 0;
	}


	public void OnClickMMTestButtonGUI()
	{
		GUIControllerGP.instance.changePlayGUI();
	}

	public void OnClickMMNext()
	{
		// Continues only when loading is done and SelectPlayer returns true. On a first play a run
		// starts at once, otherwise the shop screen opens.
		if(PatternSystem.instance.GetLoadingComplete() && ShopCharacter.instance.SelectPlayer())
		{
			if(GameController.instace.firstPlay){
				OnClickMMPlay();
			} else {
				GUIControllerGP.instance.ShopScreen();	
			}
		}
	}

	public void OnClickMMBack()
	{
		if(PatternSystem.instance.GetLoadingComplete())
		{
			GUIControllerGP.instance.InitialScreen(true);
		}
	}

// Buy car
	public void OnClickMMBuyCar()
	{
		if(PatternSystem.instance.GetLoadingComplete())
		{
			ShopCharacter.instance.BuyCar();
		}
	}

	public void OnClickMMBuyMission()
	{
		if(PatternSystem.instance.GetLoadingComplete())
		{
			// UIButton.current identifies which of the three buyMissionButtons was clicked, and
			// its index 0 to 2 is passed to BuyMission. A click from any other object does
			// nothing.
			if (UIButton.current.gameObject == GUIControllerGP.instance.buyMissionButtons[0].gameObject)
				ShopCharacter.instance.BuyMission(0);
			else if(UIButton.current.gameObject == GUIControllerGP.instance.buyMissionButtons[1].gameObject)
				ShopCharacter.instance.BuyMission(1);
			else if(UIButton.current.gameObject == GUIControllerGP.instance.buyMissionButtons[2].gameObject)
				ShopCharacter.instance.BuyMission(2);
		}
	}

	public void OnClickMMShowUpgradeItems()
	{
		if(PatternSystem.instance.GetLoadingComplete())
		{
			GUIControllerGP.instance.ShowUpgradeItemsShop();
		}
	}

	public void OnClickMMShowSingleUseItems()
	{
		if(PatternSystem.instance.GetLoadingComplete())
		{
			GUIControllerGP.instance.ShowSingleUseItemsShop();
		}
	}

	public void OnClickMMUpgradeNitro()
	{
		// The named upgrade bar is redrawn only when UpgradeNitro reports success; the Magnet and
		// MultScore handlers below follow the same rule.
		if(PatternSystem.instance.GetLoadingComplete() && ShopCharacter.instance.UpgradeNitro())
			GUIControllerGP.instance.UpdateUpgradeBars("Nitro");
	}

	public void OnClickMMUpgradeMagnet()
	{
		if(PatternSystem.instance.GetLoadingComplete() && ShopCharacter.instance.UpgradeMagnet())
			GUIControllerGP.instance.UpdateUpgradeBars("Magnet");
	}

	public void OnClickMMUpgradeMultScore()
	{
		if(PatternSystem.instance.GetLoadingComplete() && ShopCharacter.instance.UpgradeMultScore())
			GUIControllerGP.instance.UpdateUpgradeBars("MultScore");
	}

	public void OnClickMMBuyBox()
	{
		// The box screen opens only when BuyBox returns true.
		if(PatternSystem.instance.GetLoadingComplete() && ShopCharacter.instance.BuyBox())
			GUIControllerGP.instance.OpenBoxScreen();
	}

	public void OnClickMMBuyImpulse()
	{
		if(PatternSystem.instance.GetLoadingComplete())
			ShopCharacter.instance.BuyImpulse();
	}

	public void OnClickMMBuyShield()
	{
		if(PatternSystem.instance.GetLoadingComplete())
			ShopCharacter.instance.BuyShield();
	}

	public void OnClickMMBuyFullMultiply()
	{
		if(PatternSystem.instance.GetLoadingComplete())
			ShopCharacter.instance.BuyFullMultiply();
	}

	
	public void OnClickMMFreeCoins()
	{
		if(PatternSystem.instance.GetLoadingComplete())
		{
			// Logs an analytics event before asking ShopCharacter for free coins.
			bridge.logEventGoogleAnalytics("Free Coins","Pressed");
			ShopCharacter.instance.FreeCoins();
		}
	}

	public void OnClickMMNoAds()
	{
		if(PatternSystem.instance.GetLoadingComplete())
		{	
			// buying is set before the store request, as in the other purchase handlers in this
			// class.
			ShopCharacter.instance.buying = true;
			Bridge.buyProduct(AppEventHandler.NoAdsId);
		}
	}
	
	public void OnClickMMPlay()
	{
		if(PatternSystem.instance.GetLoadingComplete())
		{
			// The recording coroutine is started on GameController, so it runs under that object,
			// while Replay runs as a coroutine on this component.
			GameController.instace.StartCoroutine(GameController.instace.StartRecording());
			StartCoroutine(GUIControllerGP.instance.Replay());
		}
	}
	
	public void OnClickMMSound()
	{
		if(PatternSystem.instance.GetLoadingComplete())
		{
			// Flips and persists the saved sound flag, then flips the current listener pause state
			// instead of setting it from the flag. The two stay matched only as long as
			// AudioListener.pause already matched the saved flag, which Start arranges at launch.
			GameData.SaveSound(!GameData.LoadSound() );
			GameData.SaveToDisk();
			AppEventHandler.AudioListenerPause(!AudioListener.pause);
			GUIControllerGP.instance.UpdateSoundBtt();
		}
	}
	
	public void OnClickMMCrossPromotionUp()
	{
		// Logs the saved name of the first cross-promotion icon, then opens its saved store link.
		// Neither cross-promotion handler checks the loading state.
		bridge.logEventGoogleAnalytics("Cross Promotion", GameData.LoadNameIconUpCrossPromotion(), "First Icon");
		Bridge.viewStoreProduct(GameData.LoadUrlIconUpCrossPromotion());
	}
	
	public void OnClickMMCrossPromotionDown()
	{
		bridge.logEventGoogleAnalytics("Cross Promotion", GameData.LoadNameIconDownCrossPromotion(), "Second Icon");
		Bridge.viewStoreProduct(GameData.LoadUrlIconDownCrossPromotion());
	}
	
	public void OnClickOMLeaderboard()
	{
		if(PatternSystem.instance.GetLoadingComplete()) 
		{	
			// An authenticated player sees the leaderboard directly. Otherwise a localized
			// two-button dialog is shown, and OnDialogComplete handles the answer.
			if(AppEventHandler.IsPlayerGameCenterAuthenticated()){
				Bridge.showLeaderboard(AppEventHandler.LeaderboardId);
			} else {
				Dialog dialog2 = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_44"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_45"),  Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_50"),Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_51")); 	
				dialog2.OnComplete += OnDialogComplete; 
				
			}
		}
	}

	/// <summary>
	/// On confirmation, saves the show-leaderboard and player-connected flags, starts the sign-in
	/// manager and writes to disk. On decline nothing is stored.
	/// </summary>
	private void OnDialogComplete(bool result)
	{
		if(result){
			GameData.SaveShowingLeaderboard(true);
			GameData.SavePlayerConnected(true);
			Bridge.initGameCenterManager();
			GameData.SaveToDisk();
		}
    }
	
	public void OnClickOMRateUs()
	{
		if(PatternSystem.instance.GetLoadingComplete()) 
		{
			UniRate.Instance.RateIfNetworkAvailable();
		}
	}

	public void OnClickOMSendFeedback()
	{
		if(PatternSystem.instance.GetLoadingComplete()) 
		{
			string emailAddress = "support@studio.example";
			// The mail subject is a localized term followed by the platform and
			// AppEventHandler.bundleVersion in parentheses.
			string title = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_39") + " (ANDROID - V" + AppEventHandler.bundleVersion + ")";
			Bridge.sendMail(title, emailAddress);
		}
	}

	public void OnClickOMRestore()
	{
		if(PatternSystem.instance.GetLoadingComplete())
		{
			Bridge.restorePurchases();
			
		}
	}
	
	public void OnClickGPUseImpulse()
	{
		// Items can be used only when loading is done and the game is not paused. The handler also
		// returns before UseImpulse when there is no player controller or an impulse is already
		// active.
		if(PatternSystem.instance.GetLoadingComplete() && !GameAttribute.gameAttribute.pause) 
		{
			if(GameController.instace.GetPlayerController() == null || GameController.instace.GetPlayerController().IsImpulseActive()) return;
			// The sound, HUD update and impulse effect follow only when UseImpulse returns true.
			if(ShopCharacter.instance.UseImpulse())
			{
				SoundManager.instance.PlayingSound("UseItem", false, new Vector3());
				GUIControllerGP.instance.UseSingleUseItem1();
				GameController.instace.GetPlayerController().Impulse();
			}
		}
	}

	public void OnClickGPUseShield()
	{
		if(PatternSystem.instance.GetLoadingComplete() && !GameAttribute.gameAttribute.pause) 
		{
			if(GameController.instace.GetPlayerController() == null || GameController.instace.GetPlayerController().IsShieldActive() ) return;
			if(ShopCharacter.instance.UseShield())
			{
				// This tutorial check comes after UseShield, so it gates only the sound, HUD
				// change and shield effect. Outside a tutorial they always run, and during one
				// they run only at the step GetTutorialStepInd returns for "shield".
				if (!GameController.instace.IsDoingTutorial() || GameController.instace.tutorialStep == GameController.instace.GetTutorialStepInd("shield"))
				{
					SoundManager.instance.PlayingSound("UseItem", false, new Vector3());
					GUIControllerGP.instance.UseSingleUseItem2();
					GameController.instace.GetPlayerController().Shield();
				}
			}
		}
	}

	public void OnClickGPUseFullMultiply()
	{
		if(PatternSystem.instance.GetLoadingComplete() && !GameAttribute.gameAttribute.pause) 
		{
			if(GameController.instace.GetPlayerController() == null || GameController.instace.GetPlayerController().IsFullMultiplyActive() ) return;
			if(ShopCharacter.instance.UseFullMultiply())
			{
				SoundManager.instance.PlayingSound("UseItem", false, new Vector3());
				GUIControllerGP.instance.UseSingleUseItem3();
				GameController.instace.GetPlayerController().FullMultiply();
			}
		}
	}
	
	public void OnClickGPSuspend()
	{
		// Suspending is allowed only while playing with life above zero. It mutes output through
		// AudioListener.volume, pauses the game and then marks it suspended.
		if(PatternSystem.instance.GetLoadingComplete() && GameAttribute.gameAttribute.isPlaying && GameAttribute.gameAttribute.life > 0)
		{
			AudioListener.volume = 0;
			GameAttribute.gameAttribute.Pause();
			GameAttribute.gameAttribute.suspended = true;
		}
	}
	
	public void OnClickGPResumeSuspend()
	{
		// Clears suspended before taking the normal resume path, which still requires loading to
		// be done.
		GameAttribute.gameAttribute.suspended = false;
		OnClickGPResume();
	}
	
	public void OnClickGPPause()
	{
		// Mutes output and hands the pause screen to GUIControllerGP; OnClickGPResume later
		// restores the volume.
		if(PatternSystem.instance.GetLoadingComplete() && GameController.instace.IsPlaying() && GameAttribute.gameAttribute.life > 0) 
		{
			AudioListener.volume = 0;
			GUIControllerGP.instance.Pause();
		}
	}
	
	public void OnClickGPResume()
	{	
		if(PatternSystem.instance.GetLoadingComplete()) 
		{
			// Resume is given 3, and the volume returns to 1 right after that call.
			GUIControllerGP.instance.Resume( 3 );
			AudioListener.volume  = 1;
		}
	}
	
	public void OnClickGPSaveMe()
	{
		// The save-me cost is paid from saved bills plus the bills collected in this run, with
		// saved bills spent first. For example, with a cost of 5, 3 saved and 4 from the run, the
		// saved balance becomes 0 and the run's count drops by 5-3=2, to 2.
		if(PatternSystem.instance.GetLoadingComplete() && GameData.LoadBill() + GameAttribute.gameAttribute.bill >= GameController.instace.GetSaveMeCost())
		{
			int bill = GameData.LoadBill();
			if(bill >= GameController.instace.GetSaveMeCost()){
				bill -= GameController.instace.GetSaveMeCost();
				GameData.SaveBill(bill);
			} else {
				GameData.SaveBill(0);
				GameAttribute.gameAttribute.bill -= GameController.instace.GetSaveMeCost() - bill;
			}
			
			// After payment the save-me UI is hidden, the run continues through SaveMe, and the
			// new saved balance is written to disk.
			GUIControllerGP.instance.SaveMeOff();
			GameController.instace.SaveMe();
			GameData.SaveToDisk();
		} else {
			// When bills fall short, the countdown is paused and compl holds the shortfall. The
			// loop picks the first pack, in packageName order, whose buyBillsAmount entry covers
			// the cost. With 2 bills, a cost of 5 and amounts 3, 10 and 30, the first pack
			// (2+3>=5) is offered. If no pack covers the cost, no dialog or message is shown.
			GameController.instace.PauseSaveMeCountDown();
			int bill = GameData.LoadBill() + GameAttribute.gameAttribute.bill;
			int compl = GameController.instace.GetSaveMeCost() - bill;
			string[] packageName = {AppEventHandler.BunchOfNutsId, AppEventHandler.HeapOfNutsId, AppEventHandler.CrateOfNutsId};
			for(int i = 0; i < packageName.Length; i++){
				if(bill + ShopCharacter.instance.buyBillsAmount[i] >= GameController.instace.GetSaveMeCost()){
					// If the store is loaded and connected, a localized offer is shown with the
					// shortfall, pack size and localized price. The pack ID is saved so
					// OnBuyMoreCoinsDialogComplete can read it back. Otherwise the store is asked
					// to load, and an info message is shown whose close resets save me.
					if(Bridge.IsStoreLoaded && Bridge.IsConnected){
						Dialog dialog = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_09"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_10") + compl.ToString()+ Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_11") + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_12") + ShopCharacter.instance.buyBillsAmount[i].ToString() + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_13") + Bridge.getProductLocalizedPrice(packageName[i]) + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_14"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_01"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_02"));
						GameData.SavePackageToBuy(packageName[i]);
						dialog.OnComplete += OnBuyMoreCoinsDialogComplete;
					} else {
						Bridge.loadStore();
						Message msg = Message.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_19"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_20") + compl.ToString() + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_21") + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_22"));
						msg.OnComplete += OnCompleteMessage;
					}
					// Stops at the first pack that covers the cost, so only one dialog or message
					// is created.
					break;
				}
			}
			
		}
	}
	
	public void OnClickGPSaveMeVideo()
	{
		if(PatternSystem.instance.GetLoadingComplete()) 
		{
			ShopCharacter.instance.FreeSaveMe();
		}
	}
	
	/// <summary>
	/// Reward handler for a finished save-me video: logs it, hides the save-me UI, continues the
	/// run through SaveMe and then calls ResetSaveMe.
	/// </summary>
	public void OnGPSaveMeVideoComplete(){
		bridge.logEventGoogleAnalytics("Save Me", "Done", "Video");
		GUIControllerGP.instance.SaveMeOff();
		GameController.instace.SaveMe();
		GameController.instace.ResetSaveMe();
	}

	/// <summary>
	/// On yes, marks a purchase in progress and flags that the bills come from save me, then buys
	/// the pack saved by OnClickGPSaveMe. On no, save me is reset.
	/// </summary>
	private void OnBuyMoreCoinsDialogComplete(bool result)
	{
		if (result)
		{
			ShopCharacter.instance.buying = true;
			GameData.SaveBuyingNutsFromSaveMe(true);
			Bridge.buyProduct( GameData.LoadPackageToBuy() );
		} else {
			GameController.instace.ResetSaveMe();
		}
    }

	private void OnCompleteMessage()
	{
		GameController.instace.ResetSaveMe();
	}

	
	public void OnClickGPHome()
	{
		if(PatternSystem.instance.GetLoadingComplete()) 
		{
			AudioListener.volume = 1;
			// During a tutorial, stops the EndTutorial coroutine by name, reinitialises the
			// tutorial and hides goAnim before leaving.
			if(GameController.instace.IsDoingTutorial()){
				GameController.instace.StopCoroutine("EndTutorial");
				GameController.instace.TutorialInit(); 	
				GUIControllerGP.instance.goAnim.SetActive(false);
			}
			// isPlaying is cleared before EndPlaying. The GUI then switches to the main menu, the
			// curve is reset, the bill total is refreshed from saved data and mission attributes
			// are saved.
			GameAttribute.gameAttribute.isPlaying = false;
			GameController.instace.EndPlaying();
			GUIControllerGP.instance.HideGuiGP();
			GUIControllerGP.instance.ShowGuiMM(true);
			SettingMaterial.instance.ResetCurve();
			GUIControllerGP.instance.SetTotalBills(GameData.LoadBill());
			GameData.SaveMissionsAttributes();
		}
	}
	
	public void OnClickGPNext()
	{
		if(PatternSystem.instance.GetLoadingComplete()) 
		{
			GUIControllerGP.instance.cameraScore.SetActive(false);
			GUIControllerGP.instance.HideGuiGP();
			GUIControllerGP.instance.ShowGuiMM(true);
			GameController.instace.EndPlaying();
		}
	}
	
	public void OnClickGPReplay()
	{
		if(PatternSystem.instance.GetLoadingComplete()) 
		{
			GUIControllerGP.instance.cameraScore.SetActive(false);
			GUIControllerGP.instance.HideGuiGP();
			// Replay reuses OnClickMMNext, so it either starts a run or opens the shop depending
			// on firstPlay, and EndPlaying is called after that.
			OnClickMMNext();
			GameController.instace.EndPlaying();
		}
	}
	
	public void OnClickGPCoinsx2()
	{
		if(PatternSystem.instance.GetLoadingComplete()) 
		{
			// Marks a purchase in progress before asking the store to buy the double-coins
			// product.
			ShopCharacter.instance.buying = true;
			Bridge.buyProduct(AppEventHandler.DoubleCoinsId);
		} 
	}
	
	public void OnClickPackCoins()
	{
		if(PatternSystem.instance.GetLoadingComplete()) 
		{
			ShopCharacter.instance.buying = true;
			// The product is chosen by which of buyCoinsButtons raised the click. buying is set
			// even if the clicked object matches none of the three.
			if(UIButton.current.gameObject == GUIControllerGP.instance.buyCoinsButtons[0])
				Bridge.buyProduct(AppEventHandler.StackOfCoinsId);
			else if(UIButton.current.gameObject == GUIControllerGP.instance.buyCoinsButtons[1])
				Bridge.buyProduct(AppEventHandler.PileOfCoinsId);
			else if (UIButton.current.gameObject == GUIControllerGP.instance.buyCoinsButtons[2])
				Bridge.buyProduct(AppEventHandler.VaultOfCoinsId);
		} 
	}
	
	public void OnClickPackBills()
	{
		if(PatternSystem.instance.GetLoadingComplete()) 
		{
			ShopCharacter.instance.buying = true;
			// Same button-to-product mapping as above, for the three bill packs in the order
			// BunchOfNutsId, HeapOfNutsId, CrateOfNutsId.
			if(UIButton.current.gameObject == GUIControllerGP.instance.buyBillsButtons[0])
				Bridge.buyProduct(AppEventHandler.BunchOfNutsId);
			else if(UIButton.current.gameObject == GUIControllerGP.instance.buyBillsButtons[1])
				Bridge.buyProduct(AppEventHandler.HeapOfNutsId);
			else if (UIButton.current.gameObject == GUIControllerGP.instance.buyBillsButtons[2])
				Bridge.buyProduct(AppEventHandler.CrateOfNutsId);
		} 
	}
	
	public void OnClickOpenCoinsAndBills()
	{
		if(PatternSystem.instance.GetLoadingComplete()) 
		{
			GUIControllerGP.instance.OpenCoinsAndBills();
		}
	}

	public void OnClickCloseCoinsAndBills()
	{
		if(PatternSystem.instance.GetLoadingComplete()) 
		{
			GUIControllerGP.instance.CloseCoinsAndBills();
		}
	}

	public void OnClickOpenOptions()
	{
		if(PatternSystem.instance.GetLoadingComplete()) 
		{
			GUIControllerGP.instance.OpenOptions();
		}
	}

	public void OnClickCloseOptions()
	{
		if(PatternSystem.instance.GetLoadingComplete()) 
		{
			GUIControllerGP.instance.CloseOptions();
		}
	}
	
	//Daily Reward
	public void OnClickDoDailyReward()
	{
		if(PatternSystem.instance.GetLoadingComplete()) 
		{
			// Gives the daily reward before closing its panel.
			DailyReward.instance.GiveReward();
			GUIControllerGP.instance.CloseDailyReward();
		}
	}
	
	//Missions
	public void OnClickOpenMissions()
	{
		if(PatternSystem.instance.GetLoadingComplete()) 
		{
			GUIControllerGP.instance.OpenMissions();
		}
	}

	public void OnClickCloseMissions()
	{
		if(PatternSystem.instance.GetLoadingComplete()) 
		{
			GUIControllerGP.instance.CloseMissions();
		}
	}

	public void OnClickOpenDailyMission()
	{
		if(PatternSystem.instance.GetLoadingComplete()) 
		{
			GUIControllerGP.instance.OpenDailyMission();
		}
	}

	public void OnClickDoDailyMission()
	{
		if(PatternSystem.instance.GetLoadingComplete()) 
		{
			DailyMission.instance.GiveReward();
			// After the reward is given, the daily-mission reward alert is refreshed.
			GUIControllerGP.instance.UpdateDailyMissionRewardAlert();
		}
	}
	
	public void OnClickCloseDailyMission()
	{
		if(PatternSystem.instance.GetLoadingComplete()) 
		{
			GUIControllerGP.instance.CloseDailyMission();
		}
	}

	public void OnClickCloseNews()
	{
		if(PatternSystem.instance.GetLoadingComplete()) 
		{
			GUIControllerGP.instance.CloseNews();
		}
	}

	public void OnClickScoreShare()
	{
		// The shared score is the run distance truncated to an int, so 1234.9 becomes 1234.
		int score = (int)GameAttribute.gameAttribute.distance;
		Bridge.startShareIntent("Share your score", "Check out my score! Try to beat my " + score.ToString() + " points in #CartoonHorseRiding. Download now! https://download.example/app");
	}

	public void OnClickFacebookButton()
	{
		// Opens the page in the installed app or in a browser. The social reward flag is then set,
		// and the button disabled, only when a carrier or local-area network is reachable; with no
		// network the flag is cleared.
		if(GUIControllerGP.instance.facebookInstalled){
			 Bridge.openUrl("fb://page/FACEBOOK_PAGE_ID");
		} else {
			 Bridge.openUrl("https://www.facebook.com/ExampleStudio");
		}
		
		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork){
			GUIControllerGP.instance.socialNetworkReward = true;
			GUIControllerGP.instance.DisableFacebookButton();
		} else {
			GUIControllerGP.instance.socialNetworkReward = false;
		}
	}

	public void OnClickTwitterButton()
	{
		// Same app-or-browser choice and network-gated reward flag as the handler above, disabling
		// the Twitter button.
		if(GUIControllerGP.instance.twitterInstalled){
			Bridge.openUrl("twitter://user?user_id=TWITTER_USER_ID");
		} else {
			Bridge.openUrl("https://twitter.com/examplestudio");
		}
		
		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork){
			GUIControllerGP.instance.socialNetworkReward = true;
			GUIControllerGP.instance.DisableTwitterButton();
		} else {
			GUIControllerGP.instance.socialNetworkReward = false;
		}
	}

	public void OnClickGoogleButton()
	{
		// Same network-gated reward flag as the two handlers above, disabling the Google Plus
		// button.
		if(GUIControllerGP.instance.googlePlusInstalled){
			Bridge.openUrl("https://plus.google.com/+ExampleStudio/posts");
		} else {
			Bridge.openUrl("https://plus.google.com/+ExampleStudio/posts");
		}
		
		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork){
			GUIControllerGP.instance.socialNetworkReward = true;
			GUIControllerGP.instance.DisableGooglePlusButton();
		} else {
			GUIControllerGP.instance.socialNetworkReward = false;
		}
	}
}
