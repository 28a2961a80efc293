/*
 * Connects the game to the native platform bridge. On startup it registers store products and the
 * purchase, sign-in and ad callbacks, then routes their results into saved game data, the shop and
 * the gameplay GUI. Awake does the one-time setup and version migration, Start loads notification
 * texts and starts ads, and Update runs the menu interstitial timer and the back-key quit dialog.
 * A purchase flows from OnTransactionComplete into OnProcessingPurchasedProduct; coin and nut
 * packs are then consumed and granted in OnProductConsumed. Once billing connects, product details
 * are fetched and UpdateStoreData reconciles store ownership with saved unlocks.
 */
using UnityEngine;
using System.Collections;

using I2.Loc;

/// <summary>
/// Awake and Start use uniRate and bridge without null checks, so both must be assigned on the
/// scene object that carries this component.
/// </summary>
public class AppEventHandler: MonoBehaviour 
{
	/// <summary>
	/// The one leaderboard used to show the board, load the player's remote score and report the
	/// local high score.
	/// </summary>
	public const string LeaderboardId = "LEADERBOARD_ID";
	private const string PlayhavenAppToken= "PLAYHAVEN_APP_TOKEN";
	private const string PlayhavenAppSecret= "PLAYHAVEN_APP_SECRET";

	/// <summary>
	/// Store product identifiers. Each one is passed to addProduct in InitBilling and is also a
	/// case label in the purchase switches, so registration and handling always share the same
	/// string.
	/// </summary>
	public const string DoubleCoinsId="com.alletro.cartoonhorseriding.doublecoins";
	public const string NoAdsId="com.alletro.cartoonhorseriding.noads";
	public const string ThirdPlayerId="com.alletro.cartoonhorseridng.thirdplayer";
	public const string FourthPlayerId="com.alletro.cartoonhorseridng.fourthplayer";
	public const string FivePlayerId="com.alletro.cartoonhorseridng.fiveplayer";
	public const string SixPlayerId="com.alletro.cartoonhorseridng.sixplayer";
	public const string SevenPlayerId="com.alletro.cartoonhorseridng.sevenplayer";
	public const string EightPlayerId="com.alletro.cartoonhorseridng.eightplayer";
	public const string NinePlayerId="com.alletro.cartoonhorseridng.nineplayer";
	public const string TenPlayerId="com.alletro.cartoonhorseridng.tenplayer";
	public const string ElevenPlayerId="com.alletro.cartoonhorseridng.elevenplayer";
	public const string TwelvePlayerId="com.alletro.cartoonhorseridng.twelveplayer";
	public const string ThirteenPlayerId="com.alletro.cartoonhorseridng.thirteenplayer";
	public const string FourteenPlayerId="com.alletro.cartoonhorseridng.fourteenplayer";
	public const string FifteenPlayerId="com.alletro.cartoonhorseridng.fifteenplayer";
	public const string SixteenPlayerId="com.alletro.cartoonhorseridng.sixteenplayer";
	public const string SeventeenPlayerId="com.alletro.cartoonhorseridng.seventeenplayer";
	public const string EighteenPlayerId="com.alletro.cartoonhorseridng.eighteenplayer";
	public const string NineteenPlayerId="com.alletro.cartoonhorseridng.nineteenplayer";
	public const string TwentyPlayerId="com.alletro.cartoonhorseridng.twentyplayer";
	public const string TwentyonePlayerId="com.alletro.cartoonhorseridng.twentyoneplayer";
	public const string TwentytwoPlayerId="com.alletro.cartoonhorseridng.twentytwoplayer";
	public const string TwentythreePlayerId="com.alletro.cartoonhorseridng.twentythreeplayer";
	public const string TwentyfourPlayerId="com.alletro.cartoonhorseridng.twentyfourplayer";
	public const string StackOfCoinsId="com.alletro.cartoonhorseriding.stackofcoins";
	public const string PileOfCoinsId="com.alletro.cartonhorseriding.pileofcoins";
	public const string VaultOfCoinsId="com.alletro.cartoonhorseriding.vaultofcoins";
	public const string BunchOfNutsId="com.alletro.cartoonhorseriding.bunchofhorseshoes";
	public const string HeapOfNutsId="com.alletro.cartoonhorseriding.heapofhorseshoes";
	public const string CrateOfNutsId="com.alletro.cartoonhorseriding.crateofhorseshoes";

	/// <summary>
	/// Compared with the saved version in FirstTimeNewVersion and written to save data by
	/// UpdateToNewVersion.
	/// </summary>
	public static string bundleVersion = "1.9.0";
	public static string bundleId = "com.alletro.cartoonhorseridng";
	public static string gameName = "Cartoon Horse Riding";

	/// <summary>
	/// Paired by index with AchievementPoints, so both arrays must keep the same length and order.
	/// </summary>
	public static readonly string[] Achievements = new string[5]
	{"achievement_slow_horse",
		"achievement_regular_horse",
		"achievement_fast_horse",
		"achievement_faster_horse",
		"achievement_the_fastest_horse"};
	
	/// <summary>
	/// Score thresholds checked in OnGameCenterAuth. For example, a high score of 150000 reaches
	/// the first three entries, so the first three achievements are unlocked.
	/// </summary>
	public static readonly int[] AchievementPoints = new int[5]{2500, 10000, 100000, 1000000, 2000000};

	public static int RacesBetweenAds = 2;
	/// <summary>
	/// Seconds of qualifying menu time that Update accumulates in totalTime before it tries to show
	/// the main-menu interstitial.
	/// </summary>
	public float TimeBetweenAds = 30f;
	/// <summary>
	/// Static, so the timer is shared by every instance and outlives the component;
	/// ResetAdvertisingTimer lets other code restart it.
	/// </summary>
	private static float totalTime = 0f;


	/// <summary>
	/// Filled in Start from localization terms and null before that, which is why
	/// OnApplicationPause checks it before scheduling.
	/// </summary>
	private string[] NotificationsText;
	/// <summary>
	/// Delays paired by index with NotificationsText, both with seven entries. The first three
	/// products work out as 48 hours, 5 days and 7 days in seconds.
	/// </summary>
	private readonly int[] NotificationsTime = new int[7]{60*60*48, 60*60*24*5, 60*60*24*7, 60*60*24*15, 2074000, 60*60*24*30, 60*60*24*60};

	/// <summary>
	/// Static race counter that other code raises, clears and reads through UpdateAddRaces,
	/// RasetAddRaces and GetAddRaces.
	/// </summary>
	private static int addRaces=0;
	private static bool saveMeVideoComplete = false;

	private bool isiOSorAndroid;

	private int maxConnectionAttemps = 3;

	public AlleTro.Bridge bridge;
	public UniRate uniRate;

	/// <summary>
	/// Static guard so InitBilling registers products and listeners only once, even when a later
	/// instance runs Awake again.
	/// </summary>
	private static bool listnersAddedBilling=false;
	
	private void Awake () 
	{
		// Both init calls run before isiOSorAndroid is set, so they run on every platform.
		InitIOS ();
		InitAndroid ();

		// Migration runs only for an upgrade from a different saved version. If the third or
		// fourth player was already unlocked, its cross-version marker is saved, and everything is
		// flushed to disk.
		if(FirstTimeNewVersion ())
		{
			if (GameData.LoadUnlockCar (GetPlayerIndex (ThirdPlayerId))) 
			{
				GameData.SavePlayer3CrossVersion(3);
			}
			if (GameData.LoadUnlockCar (GetPlayerIndex (FourthPlayerId))) 
			{
				GameData.SavePlayer4CrossVersion(4);
			}
			GameData.SaveToDisk();
		}
		// Gates the ad, notification and interstitial-timer code to mobile players.
		isiOSorAndroid = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;

		// Billing setup comes after the migration, so purchase callbacks see the migrated save
		// data.
		InitBilling ();

		uniRate.daysUntilPrompt = 1f;
	}

	private void Start () 
	{
		// Reads from the first localization source only, with one term per notification slot, in
		// the same order as NotificationsTime.
		LanguageSource langSource = LocalizationManager.Sources [0];
		NotificationsText = new string [7];
		NotificationsText[0] = langSource.GetTermTranslation ("NOTIFICACIONES/NOTIFICACION_01");
		NotificationsText[1] = langSource.GetTermTranslation ("NOTIFICACIONES/NOTIFICACION_02");
		NotificationsText[2] = langSource.GetTermTranslation ("NOTIFICACIONES/NOTIFICACION_03");
		NotificationsText[3] = langSource.GetTermTranslation ("NOTIFICACIONES/NOTIFICACION_04");
		NotificationsText[4] = langSource.GetTermTranslation ("NOTIFICACIONES/NOTIFICACION_05");
		NotificationsText[5] = langSource.GetTermTranslation ("NOTIFICACIONES/NOTIFICACION_06");
		NotificationsText[6] = langSource.GetTermTranslation ("NOTIFICACIONES/NOTIFICACION_07");

		// Starts the analytics session and enables advertising-id collection on every platform,
		// before the mobile-only block.
		bridge.startSessionGoogleAnalytics();
		AlleTro.Bridge.EnableAdvertisingIdCollection (true);

		if (isiOSorAndroid) 
		{
			// Automatic fetching is disabled, so every placement below is fetched by hand. The
			// display listeners refetch each tag after it hides.
			AlleTro.Bridge.startHeyzapAds("HEYZAP_PUBLISHER_ID","FLAG_DISABLE_AUTOMATIC_FETCHING");
			AlleTro.Bridge.setDisplayListenerHeyzapAds("InterstitialAdDisplayListener");
			AlleTro.Bridge.setDisplayListenerHeyzapAds("VideoAdDisplayListener");
			AlleTro.Bridge.setDisplayListenerHeyzapAds("IncentivizedAdDisplayListener");
			// The three listeners subscribed here receive state strings such as "hide" and
			// "audio_starting", together with the placement tag.
			AlleTro.Bridge.InterstitialAdDisplayListenerDelegate += InterstitialAdDisplayListener;
			AlleTro.Bridge.VideoAdDisplayListenerDelegate += VideoAdDisplayListener;
			AlleTro.Bridge.IncentivizedAdDisplayListenerDelegate += IncentivizedAdDisplayListener;
			AlleTro.Bridge.fetchHZInterstitialAd("main-menu");
			AlleTro.Bridge.fetchHZInterstitialAd("score-menu");
			AlleTro.Bridge.fetchHZIncentivizedAd("free-coins");
			AlleTro.Bridge.fetchHZIncentivizedAd("save-me");

			// Clears notifications left from the last pause or quit and resets the badge, because
			// coming back to the app makes them stale.
			AlleTro.Bridge.RequestNotificationPermissions ();
			AlleTro.Bridge.CancelAllLocalNotifications ();
			AlleTro.Bridge.ApplicationIconBadgeNumber (0);
		}
		// Started by name, so the string must match the DelayedShowAd method; it calls
		// ShowPromotion after a 3-second wait.
		StartCoroutine("DelayedShowAd");
	}
	
	private void InitAndroid()
	{
		// Registers the sign-in, score-loaded and disconnect events and subscribes their handlers.
		// Unlike InitBilling, this is not guarded and runs on every Awake.
		AlleTro.Bridge.EnableImmersiveMode ();

		//Player
		AlleTro.Bridge.addEventListener ("GAME_CENTER_PLAYER_AUTHENTICATED");
		AlleTro.Bridge.addEventListener ("GAME_CENTER_LEADERBOARD_SCORE_LOADED");
		AlleTro.Bridge.addEventListener ("PLAYER_DISCONNECTED");

		AlleTro.Bridge.OnGameCenterAuth += OnGameCenterAuth;
		AlleTro.Bridge.OnScoreLoaded += OnScoreLoaded;
		AlleTro.Bridge.OnPlayerDisconnected += OnPlayerDisconnected;

		// A player already connected through the bridge is handled at once with
		// OnGameCenterAuth(true), without waiting for an auth event.
		if (AlleTro.Bridge.IsPlayerConnected) {
			OnGameCenterAuth (true);
		}

		// The saved connected flag from the last session decides whether the sign-in manager
		// starts automatically.
		if (GameData.LoadPlayerConnected()) {
			AlleTro.Bridge.initGameCenterManager();
		}
	}
	
	private void InitIOS()
	{
	}

	private void InitBilling()
	{
		if (listnersAddedBilling)
			return;

		// Thirty products in all: two non-consumable upgrades, twenty-two players and six
		// consumable packs.
		AlleTro.Bridge.addProduct (DoubleCoinsId);
		AlleTro.Bridge.addProduct (NoAdsId);
		AlleTro.Bridge.addProduct (ThirdPlayerId);
		AlleTro.Bridge.addProduct (FourthPlayerId);
		AlleTro.Bridge.addProduct (FivePlayerId);
		AlleTro.Bridge.addProduct (SixPlayerId);
		AlleTro.Bridge.addProduct (SevenPlayerId);
		AlleTro.Bridge.addProduct (EightPlayerId);
		AlleTro.Bridge.addProduct (NinePlayerId);
		AlleTro.Bridge.addProduct (TenPlayerId);
		AlleTro.Bridge.addProduct (ElevenPlayerId);
		AlleTro.Bridge.addProduct (TwelvePlayerId);
		AlleTro.Bridge.addProduct (ThirteenPlayerId);
		AlleTro.Bridge.addProduct (FourteenPlayerId);
		AlleTro.Bridge.addProduct (FifteenPlayerId);
		AlleTro.Bridge.addProduct (SixteenPlayerId);
		AlleTro.Bridge.addProduct (SeventeenPlayerId);
		AlleTro.Bridge.addProduct (EighteenPlayerId);
		AlleTro.Bridge.addProduct (NineteenPlayerId);
		AlleTro.Bridge.addProduct (TwentyPlayerId);
		AlleTro.Bridge.addProduct (TwentyonePlayerId);
		AlleTro.Bridge.addProduct (TwentytwoPlayerId);
		AlleTro.Bridge.addProduct (TwentythreePlayerId);
		AlleTro.Bridge.addProduct (TwentyfourPlayerId);
		AlleTro.Bridge.addProduct (StackOfCoinsId);
		AlleTro.Bridge.addProduct (PileOfCoinsId);
		AlleTro.Bridge.addProduct (VaultOfCoinsId);
		AlleTro.Bridge.addProduct (BunchOfNutsId);
		AlleTro.Bridge.addProduct (HeapOfNutsId);
		AlleTro.Bridge.addProduct (CrateOfNutsId);

		// Listeners and delegates are attached before loadStore, so no purchase, consume or setup
		// result is missed.
		AlleTro.Bridge.addEventListener("ON_PRODUCT_PURCHASED");
		AlleTro.Bridge.addEventListener("ON_PRODUCT_CONSUMED");
		
		AlleTro.Bridge.OnProductConsumed += OnProductConsumed;
		AlleTro.Bridge.OnTransactionComplete += OnTransactionComplete;
		AlleTro.Bridge.OnRestoreComplete += OnRestoreComplete;
		AlleTro.Bridge.SubscribeInAppPurchases ();
		// OnBillingConnected removes itself after its first call, which leads to a single
		// product-details request.
		AlleTro.Bridge.addEventListener("ON_BILLING_SETUP_FINISHED");
		AlleTro.Bridge.OnBillingConnected += OnBillingConnected;

		AlleTro.Bridge.loadStore ();

		listnersAddedBilling=true;
	}

	private IEnumerator DelayedShowAd()
	{
		yield return new WaitForSeconds (3);
		ShowPromotion ();
	}

	private void OnApplicationQuit()
	{
		GameData.SaveToDisk ();
	}

	private void OnApplicationPause(bool paused)
	{
		if (paused) 
		{
			// On pause, mission state and save data are written first, because the app may be
			// killed while in the background.
			GameData.SaveMissionsAttributes ();
			GameData.SaveToDisk();

			// Schedules all seven reminders by pairing NotificationsTime[i] with
			// NotificationsText[i]. Resuming cancels them, so only reminders from the latest pause
			// stay pending.
			if(isiOSorAndroid && NotificationsText != null)
			{
				for (int i=0; i<NotificationsTime.Length; i++)
				{
					AlleTro.Bridge.ScheduleNotification (NotificationsTime[i], NotificationsText[i], true, 1);
				}
			}
			// Suspends gameplay when the game is not already paused, or when it is paused but in
			// the middle of resuming.
			if(GameAttribute.gameAttribute!=null && GUIControllerGP.instance!=null)
			{
				if(!GameAttribute.gameAttribute.pause || GUIControllerGP.instance.IsResuming())
				{
					GUICallbacks.instance.OnClickGPSuspend ();
				}
			}
		} 
		else
		{
			// A pending social-network reward is paid out as 200 coins on return, and the flag is
			// cleared so it pays only once.
			if(GUIControllerGP.instance.socialNetworkReward)
			{
				SoundManager.instance.PlayingSound ("BuyClic", false);
				ShopCharacter.instance.AddCoins(200);
				GUIControllerGP.instance.socialNetworkReward=false;
			}
			if(isiOSorAndroid)
			{
				AlleTro.Bridge.CancelAllLocalNotifications();
				AlleTro.Bridge.ApplicationIconBadgeNumber(0);
			}
			// With sound disabled in settings, audio is muted again on resume.
			if(!GameData.LoadSound())
			{
				AudioListenerPause (true);
			}
		
			// A game that was suspended on pause is resumed through the same GUI callback path the
			// suspend used.
			if(GameAttribute.gameAttribute != null && GameAttribute.gameAttribute.suspended)
			{
				GUICallbacks.instance.OnClickGPResumeSuspend();
			}
		}
	}

	private void Update()
	{
		// The timer advances only on mobile, after loading completes, outside the tutorial and the
		// more-games view, and while no race is being played.
		if(isiOSorAndroid && PatternSystem.instance.GetLoadingComplete() && !GameData.LoadTutorial() && !GameData.LoadShowingMoreGames() && GameAttribute.gameAttribute!=null && !GameAttribute.gameAttribute.isPlaying)
		{
			totalTime+=Time.deltaTime;
			
			// totalTime is reset only when an ad is actually shown. If the screen checks fail, it
			// stays at or above 30 seconds, and the ad shows on the first frame the initial screen
			// is free.
			if(totalTime>=TimeBetweenAds)
			{
				if(GUIControllerGP.instance.IsInitialScreen() && !GUIControllerGP.instance.IsDailyRewardOpen() && 
				   !GUIControllerGP.instance.IsMissionsOpen() && !GameController.instace.noAds)
				{
					AlleTro.Bridge.showHZInterstitialAd("main-menu");
					totalTime=0;
				}
			}
		}

		// Each back-key release opens a new confirm dialog built from four localized terms.
		// OnQuitDialogComplete decides whether to quit.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			AlleTro.Dialog dlg = AlleTro.Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_48"), 
			                                           Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_49"), 
			                                           Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_50"), 
			                                           Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_51"));
			dlg.OnComplete += OnQuitDialogComplete;
		}
	}

	public void OnApplicationDidBecomeActive ()
	{
	}

	/// <summary>
	/// Before quitting, the same seven reminders as on pause are scheduled, because
	/// OnApplicationPause may not run on quit.
	/// </summary>
	private void OnQuitDialogComplete(bool result)
	{
		if (result) 
		{
			if (isiOSorAndroid) 
			{
				for (int i = 0; i < NotificationsTime.Length; i++) 
				{
					AlleTro.Bridge.ScheduleNotification (NotificationsTime [i], NotificationsText [i], true, 1);
				}
			}
			Application.Quit();
		}
	}
	
	public static void ResetAdvertisingTimer()
	{
		totalTime = 0;
	}

	public static void UpdateAddRaces()
	{
		addRaces++;
	}

	public static void RasetAddRaces()
	{
		addRaces = 0;
	}

	public static int GetAddRaces()
	{
		return addRaces;
	}

	/// <summary>
	/// Maps a zero-based player index to its product id, so 2 gives ThirdPlayerId and 23 gives
	/// TwentyfourPlayerId. Indexes 0 and 1, and anything above 23, give string.Empty.
	/// </summary>
	public static string GetPlayerId(int nplayer)
	{
		switch(nplayer)
		{			
		case 2:
			return ThirdPlayerId;
		case 3:
			return FourthPlayerId;
		case 4:
			return FivePlayerId;
		case 5:
			return SixPlayerId;
		case 6:
			return SevenPlayerId;
		case 7:
			return EightPlayerId;
		case 8:
			return NinePlayerId;
		case 9:
			return TenPlayerId;
		case 10:
			return ElevenPlayerId;
		case 11:
			return TwelvePlayerId;
		case 12:
			return ThirteenPlayerId;
		case 13:
			return FourteenPlayerId;
		case 14:
			return FifteenPlayerId;
		case 15:
			return SixteenPlayerId;
		case 16:
			return SeventeenPlayerId;
		case 17:
			return EighteenPlayerId;
		case 18:
			return NineteenPlayerId;
		case 19:
			return TwentyPlayerId;
		case 20:
			return TwentyonePlayerId;
		case 21:
			return TwentytwoPlayerId;
		case 22:
			return TwentythreePlayerId;
		case 23:
			return TwentyfourPlayerId;
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Inverse of GetPlayerId. For example, SixPlayerId gives 5, and GetPlayerId(5) gives
	/// SixPlayerId back. An unknown id gives -1.
	/// </summary>
	public static int GetPlayerIndex(string playerId)
	{
		switch(playerId)
		{			
		case ThirdPlayerId:
			return 2;
		case FourthPlayerId:
			return 3;
		case FivePlayerId:
			return 4;
		case SixPlayerId:
			return 5;
		case SevenPlayerId:
			return 6;
		case EightPlayerId:
			return 7;
		case NinePlayerId:
			return 8;
		case TenPlayerId:
			return 9;
		case ElevenPlayerId:
			return 10;
		case TwelvePlayerId:
			return 11;
		case ThirteenPlayerId:
			return 12;
		case FourteenPlayerId:
			return 13;
		case FifteenPlayerId:
			return 14;
		case SixteenPlayerId:
			return 15;
		case SeventeenPlayerId:
			return 16;
		case EighteenPlayerId:
			return 17;
		case NineteenPlayerId:
			return 18;
		case TwentyPlayerId:
			return 19;
		case TwentyonePlayerId:
			return 20;
		case TwentytwoPlayerId:
			return 21;
		case TwentythreePlayerId:
			return 22;
		case TwentyfourPlayerId:
			return 23;
		default:
			return -1;
		}
	}

	/// <summary>
	/// Mute and pause always change together. Unmuting sets the volume to 1, not to any earlier
	/// level.
	/// </summary>
	public static void AudioListenerPause(bool pause)
	{
		if (pause) 
		{
			AudioListener.volume = 0;
			AudioListener.pause = true ;
		} 
		else
		{
			AudioListener.volume = 1;
			AudioListener.pause = false ;
		}
	}
	
	public static void ResetSaveMeVideoComplete()
	{
		saveMeVideoComplete=false;
	}

	/// <summary>
	/// True only when a version was saved and it differs from bundleVersion. A saved "1.8.0" gives
	/// true, an equal version gives false, and an empty saved value gives false.
	/// </summary>
	public static bool FirstTimeNewVersion()
	{
		return bundleVersion != GameData.LoadBundleVersion () && GameData.LoadBundleVersion() != string.Empty;
	}
	
	public static void UpdateToNewVersion()
	{
		GameData.SaveBundleVersion (bundleVersion);
	}

	public static bool IsPlayerGameCenterAuthenticated()
	{
		return GameData.LoadPlayerConnected ();
	}
	
	/// <summary>
	/// The result is saved before the early return, so a failed sign-in stores false, and the next
	/// Awake then skips initGameCenterManager.
	/// </summary>
	public void OnGameCenterAuth(bool resultIsSucceeded)
	{
		GameData.SavePlayerConnected(resultIsSucceeded);
		if (!resultIsSucceeded)
		{
			return;
		}
		
		// A leaderboard request made before sign-in is remembered in save data and carried out
		// here once, and the flag is cleared.
		if(GameData.LoadShowingLeaderboard())
		{
			GameData.SaveShowingLeaderboard(false);
			AlleTro.Bridge.showLeaderboard (LeaderboardId);
		}
		
		AlleTro.Bridge.loadCurrentPlayerScore (LeaderboardId);
		
		// Each achievement whose threshold the local high score has reached is unlocked. Running
		// this on every sign-in re-sends achievements that are already unlocked.
		for (int i=0;i<AchievementPoints.Length;i++) 
		{
			if(GameData.LoadHighScore() >= AchievementPoints[i])
			{
				AlleTro.Bridge.UnlockAchievement(Achievements[i]);
			}
		}
	}
	
	/// <summary>
	/// Keeps the higher of the remote and local scores in both places. With remote 5000 and local
	/// 8000, 8000 is reported; with remote 9000 and local 8000, 9000 is saved locally and shown.
	/// Equal scores do neither.
	/// </summary>
	public void OnScoreLoaded(bool resultIsSucceeded, int loadedScore)
	{
		if (resultIsSucceeded)
		{
			if(loadedScore > GameData.LoadHighScore())
			{
				GameData.SaveHighScore(loadedScore);
				
				GUIControllerGP.instance.SetHighScore(GameData.LoadHighScore());
			}
			
			if (GameData.LoadHighScore() > 0 && GameData.LoadHighScore()>loadedScore)
			{
				AlleTro.Bridge.reportScore(GameData.LoadHighScore(), LeaderboardId);
			}
		}
	}
	
	private void ShowPromotion()
	{
		if (isiOSorAndroid) 
		{
		}
	}

	/// <summary>
	/// "hide" refetches the same placement tag, so the next show has an ad loaded. Audio is muted
	/// for the ad only when game sound is enabled, so an ad never unmutes a player who turned sound
	/// off.
	/// </summary>
	public void InterstitialAdDisplayListener(string state, string tag)
	{
		if(state.Equals("hide"))
		{
			AlleTro.Bridge.fetchHZInterstitialAd(tag);
		}
		else if(state.Equals("audio_starting"))
		{
			if(GameData.LoadSound())
			{
				AudioListenerPause(true);
			}
		}
		else if(state.Equals("audio_finished"))
		{
			if(GameData.LoadSound())
			{
				AudioListenerPause(false);
			}
		}
	}
	
	public void VideoAdDisplayListener(string state, string tag)
	{
		if(state.Equals("hide"))
		{
			AlleTro.Bridge.fetchHZVideoAd(tag);
		}
		else if(state.Equals("audio_starting"))
		{
			if(GameData.LoadSound())
			{
				AudioListenerPause(true);
			}
		}
		else if(state.Equals("audio_finished"))
		{
			if(GameData.LoadSound())
			{
				AudioListenerPause(false);
			}
		}
	}
	
	/// <summary>
	/// The reward goes to whichever screen is open: the shop gets freeCoins, and the save-me screen
	/// completes its revive. An incomplete video on save-me resets the save-me offer.
	/// </summary>
	public void IncentivizedAdDisplayListener(string state, string tag)
	{
		if(state.Equals("hide"))
		{
			AlleTro.Bridge.fetchHZIncentivizedAd(tag);
		}
		else if(state.Equals("failed"))
		{
			// A failed rewarded ad shows a localized message and grants nothing.
			AlleTro.Bridge.showMessage(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_27"), 
			                           Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_28"));
		}
		else if(state.Equals("audio_starting"))
		{
			if(GameData.LoadSound())
			{
				AudioListenerPause(true);
			}
		}
		else if(state.Equals("audio_finished"))
		{	
			if(GameData.LoadSound())
			{
				AudioListenerPause(false);
			}
		}
		else if(state.Equals("incentivized_result_complete"))
		{	
			if(GUIControllerGP.instance.IsShopScreen())
			{
				SoundManager.instance.PlayingSound ("BuyClic", false);
				ShopCharacter.instance.AddCoins(ShopCharacter.instance.freeCoins);
			}
			else if(GUIControllerGP.instance.IsSaveMeScreen())
			{
				GUICallbacks.instance.OnGPSaveMeVideoComplete();
			}
		}
		else if(state.Equals("incentivized_result_incomplete"))
		{
			if(GUIControllerGP.instance.IsSaveMeScreen())
			{
				GameController.instace.ResetSaveMe();
			}
		}
	}

	

	/// <summary>
	/// On success the product is handed to OnProcessingPurchasedProduct. Every failure branch
	/// clears ShopCharacter.buying, so the shop does not stay locked in a purchase.
	/// </summary>
	public void OnTransactionComplete(string state, string productIdentifier, string error, bool isSuccess)
	{
		if (isSuccess) 
		{
			OnProcessingPurchasedProduct (productIdentifier);
		}
		else 
		{
			// Cancellation, and the setup-finished code when it arrives as an error, show no
			// message. They only undo a nut purchase started from the save-me screen.
			if(error=="ON_BILLING_SETUP_FINISHED" || error=="BILLINGHELPERR_USER_CANCELLED")
			{
				if(GameData.LoadBuyingNutsFromSaveMe())
				{
					GameData.SaveBuyingNutsFromSaveMe(false);
					GameController.instace.ResetSaveMe();
				}
			}
			else if (error=="BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE") 
			{
				AlleTro.Message mssg = AlleTro.Message.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_37"), 
				                                              Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_38"));
				// OnCompleteMessage runs when the message closes and does the same save-me reset
				// as the cancellation branch.
				mssg.OnComplete+=OnCompleteMessage;
			} 
			else if (error=="BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED") 
			{
				AlleTro.Message mssg = AlleTro.Message.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_40"), 
				                                              Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_41"));
				mssg.OnComplete+=OnCompleteMessage;
			} 
			else if (error=="BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE" || error=="BILLING_RESPONSE_RESULT_DEVELOPER_ERROR" 
			         || error=="BILLING_RESPONSE_RESULT_ERROR" || error=="BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED" ) 
			{
				AlleTro.Message mssg = AlleTro.Message.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_35"), 
				                                              Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_36"));
				mssg.OnComplete+=OnCompleteMessage;
			}
			ShopCharacter.instance.buying=false;
		}
	}
	/// <summary>
	/// Second step for consumable packs. After Consume succeeds, OnProcessingConsumeProduct grants
	/// the pack. Failures are handled exactly as in OnTransactionComplete.
	/// </summary>
	public void OnProductConsumed (bool isSuccess, string productIdentifier, string error)
	{
		if (isSuccess) 
		{
			OnProcessingConsumeProduct (productIdentifier);
		}
		else 
		{		
			if(error=="ON_BILLING_SETUP_FINISHED" || error=="BILLINGHELPERR_USER_CANCELLED")
			{
				if(GameData.LoadBuyingNutsFromSaveMe())
				{
					GameData.SaveBuyingNutsFromSaveMe(false);
					GameController.instace.ResetSaveMe();
				}
			}
			else if (error=="BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE") 
			{
				AlleTro.Message mssg = AlleTro.Message.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_37"), 
				                                              Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_38"));
				mssg.OnComplete+=OnCompleteMessage;
			} 
			else if (error=="BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED") 
			{
				AlleTro.Message mssg = AlleTro.Message.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_40"), 
				                                              Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_41"));
				mssg.OnComplete+=OnCompleteMessage;
			} 
			else if (error=="BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE" || error=="BILLING_RESPONSE_RESULT_DEVELOPER_ERROR" 
			         || error=="BILLING_RESPONSE_RESULT_ERROR" || error=="BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED" ) 
			{
				AlleTro.Message mssg = AlleTro.Message.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_35"), 
				                                              Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_36"));
				mssg.OnComplete+=OnCompleteMessage;
			}
			ShopCharacter.instance.buying=false;
		}
	}

	/// <summary>
	/// Grants coin packs through BuyPackCoins and nut packs through BuyPackBills, passing the
	/// product id so the shop can pick the amount. Any other id does nothing and leaves buying
	/// unchanged.
	/// </summary>
	private static void OnProcessingConsumeProduct (string packId)
	{
		switch(packId) 
		{			
		case StackOfCoinsId:
		case PileOfCoinsId:
		case VaultOfCoinsId:
			ShopCharacter.instance.BuyPackCoins (packId);
			ShopCharacter.instance.buying=false;
			break;
		case BunchOfNutsId:
		case HeapOfNutsId:
		case CrateOfNutsId:
			ShopCharacter.instance.BuyPackBills (packId);
			ShopCharacter.instance.buying=false;
			break;
		}
	}
	
	/// <summary>
	/// Non-consumables are granted at once and buying is cleared. The six packs are only consumed
	/// here; they are granted, and buying cleared, when OnProductConsumed succeeds.
	/// </summary>
	private void OnProcessingPurchasedProduct (string packId)
	{
		switch(packId) 
		{			
		case DoubleCoinsId:
			ShopCharacter.instance.BuyCoinsx2 ();
			ShopCharacter.instance.buying=false;
			break;
		case NoAdsId:
			ShopCharacter.instance.BuyNoAds ();
			ShopCharacter.instance.buying=false;
			break;
		case ThirdPlayerId:
		case FourthPlayerId:
		case FivePlayerId:
		case SixPlayerId:
		case SevenPlayerId:
		case EightPlayerId:
		case NinePlayerId:
		case TenPlayerId:
		case ElevenPlayerId:
		case TwelvePlayerId:
		case ThirteenPlayerId:
		case FourteenPlayerId:
		case FifteenPlayerId:
		case SixteenPlayerId:
		case SeventeenPlayerId:
		case EighteenPlayerId:
		case NineteenPlayerId:
		case TwentyPlayerId:
		case TwentyonePlayerId:
		case TwentytwoPlayerId:
		case TwentythreePlayerId:
		case TwentyfourPlayerId:
			// GetPlayerIndex turns the product id into the zero-based player slot, so a purchase
			// of ThirdPlayerId unlocks slot 2.
			ShopCharacter.instance.UnlockCar (GetPlayerIndex(packId));
			ShopCharacter.instance.buying=false;
			break;
		case StackOfCoinsId:
		case PileOfCoinsId:
		case VaultOfCoinsId:
		case BunchOfNutsId:
		case HeapOfNutsId:
		case CrateOfNutsId:
			AlleTro.Bridge.Consume(packId);
			break;
		}
	}

	/// <summary>
	/// Shared close handler for billing error messages, which cancels a save-me nut purchase if one
	/// was in progress.
	/// </summary>
	public void OnCompleteMessage()
	{
		if(GameData.LoadBuyingNutsFromSaveMe())
		{
			GameData.SaveBuyingNutsFromSaveMe(false);
			GameController.instace.ResetSaveMe();
		}
	}

	public void OnRestoreComplete (bool resultIsSucceeded)
	{
		if(resultIsSucceeded)
		{
			AlleTro.Bridge.showMessage(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_23"), 
			                           Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_24"));
		}
		else
		{
			AlleTro.Bridge.showMessage(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_25"), 
			                           Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_26"));
		}
	}

	private void UnlockProducts (string productIdentifier)
	{
		switch(productIdentifier) 
		{			
		case DoubleCoinsId:
			ShopCharacter.instance.BuyCoinsx2 ();
			break;
		case NoAdsId:
			ShopCharacter.instance.BuyNoAds ();
			break;
		case ThirdPlayerId:
		case FourthPlayerId:
		case FivePlayerId:
		case SixPlayerId:
		case SevenPlayerId:
		case EightPlayerId:
		case NinePlayerId:
		case TenPlayerId:
		case ElevenPlayerId:
		case TwelvePlayerId:
		case ThirteenPlayerId:
		case FourteenPlayerId:
		case FifteenPlayerId:
		case SixteenPlayerId:
		case SeventeenPlayerId:
		case EighteenPlayerId:
		case NineteenPlayerId:
		case TwentyPlayerId:
		case TwentyonePlayerId:
		case TwentytwoPlayerId:
		case TwentythreePlayerId:
		case TwentyfourPlayerId:
			ShopCharacter.instance.UnlockCar (GetPlayerIndex(productIdentifier));
			break;
		case StackOfCoinsId:
		case PileOfCoinsId:
		case VaultOfCoinsId:
			ShopCharacter.instance.BuyPackCoins (productIdentifier);
			break;
		case BunchOfNutsId:
		case HeapOfNutsId:
		case CrateOfNutsId:
			ShopCharacter.instance.BuyPackBills (productIdentifier);
			break;
		}
	}

	private void OnPlayerDisconnected()
	{
		GameData.SavePlayerConnected (false);
	}

	private void OnBillingConnected(bool isSuccess)
	{
		// Unsubscribes first, so a repeated connection event cannot start a second product-details
		// request.
		AlleTro.Bridge.OnBillingConnected -= OnBillingConnected;
		if (isSuccess) 
		{
			AlleTro.Bridge.addEventListener("ON_RETRIEVE_PRODUC_FINISHED");
			AlleTro.Bridge.OnRetrieveProductFinished += OnRetriveProductsFinised;
			AlleTro.Bridge.RetrieveProducDetails ();
		}
	}

	/// <summary>
	/// Also unsubscribes itself. On success the saved state is reconciled with the store; on
	/// failure a localized message is shown with no close handler.
	/// </summary>
	private void OnRetriveProductsFinised (bool isSuccess)
	{
		AlleTro.Bridge.OnRetrieveProductFinished -= OnRetriveProductsFinised;
		if(isSuccess)
		{
			UpdateStoreData();
		}
		else
		{
			AlleTro.Message.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_42"), 
			                       Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_43"));
		}
	}

	/// <summary>
	/// Consumes every pack the store still reports as purchased, and each successful consume grants
	/// the pack through OnProductConsumed. Non-consumables are then matched both ways: purchased in
	/// the store but not saved grants the item, and saved but not purchased refunds it.
	/// </summary>
	private static void UpdateStoreData ()
	{
		//Consumibles
		if(AlleTro.Bridge.IsProductPurchased(StackOfCoinsId))
		{
			AlleTro.Bridge.Consume(StackOfCoinsId);
		}
		if(AlleTro.Bridge.IsProductPurchased(PileOfCoinsId))
		{
			AlleTro.Bridge.Consume(PileOfCoinsId);
		}
		if(AlleTro.Bridge.IsProductPurchased(VaultOfCoinsId))
		{
			AlleTro.Bridge.Consume(VaultOfCoinsId);
		}
		if(AlleTro.Bridge.IsProductPurchased(BunchOfNutsId))
		{
			AlleTro.Bridge.Consume(BunchOfNutsId);
		}
		if(AlleTro.Bridge.IsProductPurchased(HeapOfNutsId))
		{
			AlleTro.Bridge.Consume(HeapOfNutsId);
		}
		if(AlleTro.Bridge.IsProductPurchased(CrateOfNutsId))
		{
			AlleTro.Bridge.Consume(CrateOfNutsId);
		}

		//No Consumibles
		if(AlleTro.Bridge.IsProductPurchased(DoubleCoinsId))
		{
			if(!GameData.LoadCoinsx2())
			{
				ShopCharacter.instance.BuyCoinsx2();
			}
		}
		else
		{
			if(GameData.LoadCoinsx2())
			{
				ShopCharacter.instance.RefundCoinsx2();
			}
		}
		if(AlleTro.Bridge.IsProductPurchased(NoAdsId))
		{
			if(!GameData.LoadNoAds())
			{
				ShopCharacter.instance.BuyNoAds();
			}
		}
		else
		{
			if(GameData.LoadNoAds())
			{
				ShopCharacter.instance.RefundNoAds();
			}
		}
		// Only the players from NinePlayerId through TwentyfourPlayerId are checked in this way,
		// each with the same grant-or-refund pattern by player index.
		if(AlleTro.Bridge.IsProductPurchased(NinePlayerId))
		{
			if(!GameData.LoadUnlockCar(GetPlayerIndex(NinePlayerId)))
			{
				ShopCharacter.instance.UnlockCar(GetPlayerIndex(NinePlayerId));
			}
		}
		else
		{
			if(GameData.LoadUnlockCar(GetPlayerIndex(NinePlayerId)))
			{
				ShopCharacter.instance.RefundCar(GetPlayerIndex(NinePlayerId)) ;
			}
		}
		if(AlleTro.Bridge.IsProductPurchased(TenPlayerId))
		{
			if(!GameData.LoadUnlockCar(GetPlayerIndex(TenPlayerId)))
			{
				ShopCharacter.instance.UnlockCar(GetPlayerIndex(TenPlayerId));
			}
		}
		else
		{
			if(GameData.LoadUnlockCar(GetPlayerIndex(TenPlayerId)))
			{
				ShopCharacter.instance.RefundCar(GetPlayerIndex(TenPlayerId)) ;
			}
		}
		if(AlleTro.Bridge.IsProductPurchased(ElevenPlayerId))
		{
			if(!GameData.LoadUnlockCar(GetPlayerIndex(ElevenPlayerId)))
			{
				ShopCharacter.instance.UnlockCar(GetPlayerIndex(ElevenPlayerId));
			}
		}
		else
		{
			if(GameData.LoadUnlockCar(GetPlayerIndex(ElevenPlayerId)))
			{
				ShopCharacter.instance.RefundCar(GetPlayerIndex(ElevenPlayerId)) ;
			}
		}
		if(AlleTro.Bridge.IsProductPurchased(TwelvePlayerId))
		{
			if(!GameData.LoadUnlockCar(GetPlayerIndex(TwelvePlayerId)))
			{
				ShopCharacter.instance.UnlockCar(GetPlayerIndex(TwelvePlayerId));
			}
		}
		else
		{
			if(GameData.LoadUnlockCar(GetPlayerIndex(TwelvePlayerId)))
			{
				ShopCharacter.instance.RefundCar(GetPlayerIndex(TwelvePlayerId)) ;
			}
		}
		if(AlleTro.Bridge.IsProductPurchased(ThirteenPlayerId))
		{
			if(!GameData.LoadUnlockCar(GetPlayerIndex(ThirteenPlayerId)))
			{
				ShopCharacter.instance.UnlockCar(GetPlayerIndex(ThirteenPlayerId));
			}
		}
		else
		{
			if(GameData.LoadUnlockCar(GetPlayerIndex(ThirteenPlayerId)))
			{
				ShopCharacter.instance.RefundCar(GetPlayerIndex(ThirteenPlayerId)) ;
			}
		}
		if(AlleTro.Bridge.IsProductPurchased(FourteenPlayerId))
		{
			if(!GameData.LoadUnlockCar(GetPlayerIndex(FourteenPlayerId)))
			{
				ShopCharacter.instance.UnlockCar(GetPlayerIndex(FourteenPlayerId));
			}
		}
		else
		{
			if(GameData.LoadUnlockCar(GetPlayerIndex(FourteenPlayerId)))
			{
				ShopCharacter.instance.RefundCar(GetPlayerIndex(FourteenPlayerId)) ;
			}
		}
		if(AlleTro.Bridge.IsProductPurchased(FifteenPlayerId))
		{
			if(!GameData.LoadUnlockCar(GetPlayerIndex(FifteenPlayerId)))
			{
				ShopCharacter.instance.UnlockCar(GetPlayerIndex(FifteenPlayerId));
			}
		}
		else
		{
			if(GameData.LoadUnlockCar(GetPlayerIndex(FifteenPlayerId)))
			{
				ShopCharacter.instance.RefundCar(GetPlayerIndex(FifteenPlayerId)) ;
			}
		}
		if(AlleTro.Bridge.IsProductPurchased(SixteenPlayerId))
		{
			if(!GameData.LoadUnlockCar(GetPlayerIndex(SixteenPlayerId)))
			{
				ShopCharacter.instance.UnlockCar(GetPlayerIndex(SixteenPlayerId));
			}
		}
		else
		{
			if(GameData.LoadUnlockCar(GetPlayerIndex(SixteenPlayerId)))
			{
				ShopCharacter.instance.RefundCar(GetPlayerIndex(SixteenPlayerId)) ;
			}
		}
		if(AlleTro.Bridge.IsProductPurchased(SeventeenPlayerId))
		{
			if(!GameData.LoadUnlockCar(GetPlayerIndex(SeventeenPlayerId)))
			{
				ShopCharacter.instance.UnlockCar(GetPlayerIndex(SeventeenPlayerId));
			}
		}
		else
		{
			if(GameData.LoadUnlockCar(GetPlayerIndex(SeventeenPlayerId)))
			{
				ShopCharacter.instance.RefundCar(GetPlayerIndex(SeventeenPlayerId)) ;
			}
		}
		if(AlleTro.Bridge.IsProductPurchased(EighteenPlayerId))
		{
			if(!GameData.LoadUnlockCar(GetPlayerIndex(EighteenPlayerId)))
			{
				ShopCharacter.instance.UnlockCar(GetPlayerIndex(EighteenPlayerId));
			}
		}
		else
		{
			if(GameData.LoadUnlockCar(GetPlayerIndex(EighteenPlayerId)))
			{
				ShopCharacter.instance.RefundCar(GetPlayerIndex(EighteenPlayerId)) ;
			}
		}
		if(AlleTro.Bridge.IsProductPurchased(NineteenPlayerId))
		{
			if(!GameData.LoadUnlockCar(GetPlayerIndex(NineteenPlayerId)))
			{
				ShopCharacter.instance.UnlockCar(GetPlayerIndex(NineteenPlayerId));
			}
		}
		else
		{
			if(GameData.LoadUnlockCar(GetPlayerIndex(NineteenPlayerId)))
			{
				ShopCharacter.instance.RefundCar(GetPlayerIndex(NineteenPlayerId)) ;
			}
		}
		if(AlleTro.Bridge.IsProductPurchased(TwentyPlayerId))
		{
			if(!GameData.LoadUnlockCar(GetPlayerIndex(TwentyPlayerId)))
			{
				ShopCharacter.instance.UnlockCar(GetPlayerIndex(TwentyPlayerId));
			}
		}
		else
		{
			if(GameData.LoadUnlockCar(GetPlayerIndex(TwentyPlayerId)))
			{
				ShopCharacter.instance.RefundCar(GetPlayerIndex(TwentyPlayerId)) ;
			}
		}
		if(AlleTro.Bridge.IsProductPurchased(TwentyonePlayerId))
		{
			if(!GameData.LoadUnlockCar(GetPlayerIndex(TwentyonePlayerId)))
			{
				ShopCharacter.instance.UnlockCar(GetPlayerIndex(TwentyonePlayerId));
			}
		}
		else
		{
			if(GameData.LoadUnlockCar(GetPlayerIndex(TwentyonePlayerId)))
			{
				ShopCharacter.instance.RefundCar(GetPlayerIndex(TwentyonePlayerId)) ;
			}
		}
		if(AlleTro.Bridge.IsProductPurchased(TwentytwoPlayerId))
		{
			if(!GameData.LoadUnlockCar(GetPlayerIndex(TwentytwoPlayerId)))
			{
				ShopCharacter.instance.UnlockCar(GetPlayerIndex(TwentytwoPlayerId));
			}
		}
		else
		{
			if(GameData.LoadUnlockCar(GetPlayerIndex(TwentytwoPlayerId)))
			{
				ShopCharacter.instance.RefundCar(GetPlayerIndex(TwentytwoPlayerId)) ;
			}
		}
		if(AlleTro.Bridge.IsProductPurchased(TwentythreePlayerId))
		{
			if(!GameData.LoadUnlockCar(GetPlayerIndex(TwentythreePlayerId)))
			{
				ShopCharacter.instance.UnlockCar(GetPlayerIndex(TwentythreePlayerId));
			}
		}
		else
		{
			if(GameData.LoadUnlockCar(GetPlayerIndex(TwentythreePlayerId)))
			{
				ShopCharacter.instance.RefundCar(GetPlayerIndex(TwentythreePlayerId)) ;
			}
		}
		if(AlleTro.Bridge.IsProductPurchased(TwentyfourPlayerId))
		{
			if(!GameData.LoadUnlockCar(GetPlayerIndex(TwentyfourPlayerId)))
			{
				ShopCharacter.instance.UnlockCar(GetPlayerIndex(TwentyfourPlayerId));
			}
		}
		else
		{
			if(GameData.LoadUnlockCar(GetPlayerIndex(TwentyfourPlayerId)))
			{
				ShopCharacter.instance.RefundCar(GetPlayerIndex(TwentyfourPlayerId)) ;
			}
		}
	}
	
}
