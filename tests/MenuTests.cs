/*
 * Menu tests that drive the main screens through Play: missions and their group multiplier, the
 * daily reward and the daily mission, options, the leaderboard and social buttons, the test
 * buttons and the back key. Each test starts a game, uses or closes the daily reward as it needs,
 * clicks buttons by name, then checks labels, open panels and what GameData saved. Restart quits
 * and starts again on the same folder, so checks made after it show what was stored.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using AlleTro;
using Xunit;

public class MenuTests
{
	[Fact]
	public void MissionsListTheGroupAndOneIsSkippedForItsPrice()
	{
		// Saving 120 coins after the daily reward sets the balance; skipping mission 1 for its
		// 100-coin price leaves 20. Buttons count from 1 while saved missions count from 0, so
		// button 1 is mission 0.
		using (Play play = Play.With(() => GameData.SaveCoin(120)))
		{
			play.Click("OpenMissions");
			Assert.True(play.IsOpen("missionsPanel"));
			Assert.Equal("Use a shield 0/1", play.Label("missionTexts1"));
			Assert.Equal("Open a magic box 0/1", play.Label("missionTexts3"));
			Assert.Equal("100 coins", play.Label("missionPrices1"));
			Assert.Equal("x1", play.Label("scoreMultiplier"));
			play.Click("buyMissionButtons1");
			Assert.Equal("Use a shield - DONE", play.Label("missionTexts1"));
			Assert.Equal("", play.Label("missionPrices1"));
			Assert.Equal("20", play.Label("totalCoins"));
			// Once a mission is done, its button no longer takes a click.
			Assert.False(play.scene.Click("buyMissionButtons1"));
			// With the store loaded and connected, too few coins brings up a purchase offer;
			// declining it leaves mission index 1 undone.
			Bridge.IsStoreLoaded = Bridge.IsConnected = true;
			play.Click("buyMissionButtons2");
			Assert.Equal("Not enough coins", Dialog.current.title);
			Dialog.current.Answer(false);
			Assert.False(GameData.LoadMissionDone(1));
			play.Click("CloseMissions");
			Assert.False(play.IsOpen("missionsPanel"));
			play.Restart();
			Assert.True(GameData.LoadMissionDone(0));
			Assert.Equal("20", play.Label("totalCoins"));
		}
	}

	[Fact]
	public void MissionsCompleteByTheirCountersAndADoneGroupRaisesTheMultiplier()
	{
		using (Play play = Play.With(() => { GameData.SaveTutorial(false); GameData.SaveCoin(2000); GameData.SaveShields(1); GameData.SaveImpulses(1); }))
		{
			play.Race();
			play.Click("GPUseImpulse");
			play.Click("GPUseShield");
			play.Wait(0.1f);
			Assert.True(GameData.LoadMissionDone(0));
			Assert.Equal(0, Missions.instance.totalImpulses);
			// The run is ended from the pause menu at a distance between 0 and 300, so the score
			// mission stays open and shows that distance as its progress.
			int run = (int)Missions.instance.distance;
			Assert.True(run > 0 && run < 300);
			play.Click("GPPause");
			play.Click("GPHome");
			play.Click("MMNext");
			play.Click("MMShowSingleUseItems");
			// Buying a magic box among the shop's single-use items completes mission index 2.
			play.Click("MMBuyBox");
			Assert.True(GameData.LoadMissionDone(2));
			play.Click("MMBack");
			play.Click("OpenMissions");
			int coins = GameData.LoadCoin();
			Assert.Equal("Score 300 points in one race " + run + "/300", play.Label("missionTexts2"));
			// Skipping mission 2 for 150 coins completes the whole group: the list moves on to the
			// next group, which starts with two impulses at 300 coins, and the multiplier rises
			// from x1 to x2.
			play.Click("buyMissionButtons2");
			Assert.Equal("Use 2 impulses 0/2", play.Label("missionTexts1"));
			Assert.Equal("300 coins", play.Label("missionPrices1"));
			Assert.Equal("x2", play.Label("scoreMultiplier"));
			Assert.Equal(2f, Missions.instance.GetScoreMultiplyReward());
			Assert.True(Missions.instance.IsMissionKeyActive("USE_IMPULSE"));
			Assert.Equal(coins - 150, GameData.LoadCoin());
			// Skipping all three missions of the new group raises the multiplier to x3. The 1350
			// spent in all is 150 for the first group plus 1200 for this one.
			play.Click("buyMissionButtons1");
			play.Click("buyMissionButtons2");
			play.Click("buyMissionButtons3");
			Assert.Equal("Use 2 impulses - DONE", play.Label("missionTexts1"));
			Assert.Equal("x3", play.Label("scoreMultiplier"));
			Assert.Equal(coins - 1350, GameData.LoadCoin());
		}
	}

	[Fact]
	public void DailyRewardIsGivenOnceAndItsScreenCloses()
	{
		using (Play play = new Play())
		{
			// The first day's reward is 100 coins. Calling GiveReward after the click adds nothing
			// more, and the date saved is today.
			Assert.Equal("+100 coins", play.Label("dailyRewardCoins"));
			play.Click("DoDailyReward");
			Assert.False(play.IsOpen("dailyRewardPanel"));
			DailyReward.instance.GiveReward();
			Assert.Equal("100", play.Label("totalCoins"));
			Assert.Equal(Play.Day(0), GameData.LoadDailyRewardDate());
		}
	}

	[Fact]
	public void DailyRewardGrowsOnDaysInARowOnly()
	{
		using (Play play = new Play())
		{
			play.Click("DoDailyReward");
			// A reward date of yesterday continues the streak, so the next day pays 200, for 300
			// in all. A date two days back resets it to 100, and a saved day 5 with yesterday's
			// date pays 500.
			GameData.SaveDailyRewardDate(Play.Day(-1));
			play.Restart();
			Assert.Equal("+200 coins", play.Label("dailyRewardCoins"));
			play.Click("DoDailyReward");
			Assert.Equal("300", play.Label("totalCoins"));
			GameData.SaveDailyRewardDate(Play.Day(-2));
			play.Restart();
			Assert.Equal("+100 coins", play.Label("dailyRewardCoins"));
			GameData.SaveDailyRewardDay(5);
			GameData.SaveDailyRewardDate(Play.Day(-1));
			play.Restart();
			Assert.Equal("+500 coins", play.Label("dailyRewardCoins"));
		}
	}

	[Fact]
	public void DailyMissionShowsItsStateAndGivesItsRewardOnceDone()
	{
		using (Play play = new Play())
		{
			play.Click("DoDailyReward");
			play.Click("OpenDailyMission");
			// The daily mission asks for 1000 points today and pays 300 coins; while it is in
			// progress its collect button takes no click.
			Assert.Equal("Score 1000 points today", play.Label("dailyMissionText"));
			Assert.Equal("0/1000", play.Label("dailyMissionProgress"));
			Assert.Equal("+300 coins", play.Label("dailyMissionReward"));
			Assert.Equal("In progress", play.Label("dailyMissionState"));
			Assert.False(play.scene.Click("doDailyMissionButton"));
			play.Click("CloseDailyMission");
			Assert.False(play.IsOpen("dailyMissionPanel"));
			// Saving a total distance of 1000 and restarting makes the mission done and shows its
			// alert.
			Missions.instance.totalDistance = 1000;
			GameData.SaveMissionsAttributes();
			play.Restart();
			GameObject alert = GUIControllerGP.instance.dailyMissionAlert;
			Assert.True(alert.activeInHierarchy);
			play.Click("OpenDailyMission");
			Assert.Equal("1000/1000", play.Label("dailyMissionProgress"));
			Assert.Equal("Done! Collect your reward", play.Label("dailyMissionState"));
			// Collecting adds 300 to the daily 100 and hides the alert; a second GiveReward adds
			// nothing.
			play.Click("doDailyMissionButton");
			Assert.Equal("400", play.Label("totalCoins"));
			Assert.Equal("Reward collected", play.Label("dailyMissionState"));
			Assert.False(alert.activeSelf);
			DailyMission.instance.GiveReward();
			Assert.Equal(400, GameData.LoadCoin());
		}
	}

	[Fact]
	public void DailyMissionStartsAgainOnANewDay()
	{
		// Yesterday's mission was rewarded at a total of 1500. The new day saves today's date,
		// hides the alert and shows progress 0, so progress counts from the total at the start of
		// the day.
		using (Play play = Play.With(() => {
			Missions.instance.totalDistance = 1500;
			GameData.SaveMissionsAttributes();
			GameData.SaveDailyMissionRewarded(true);
			GameData.SaveDailyMissionDate(Play.Day(-1));
		}))
		{
			Assert.False(GUIControllerGP.instance.dailyMissionAlert.activeSelf);
			Assert.Equal(Play.Day(0), GameData.LoadDailyMissionDate());
			play.Click("OpenDailyMission");
			Assert.Equal("0/1000", play.Label("dailyMissionProgress"));
			Assert.Equal("In progress", play.Label("dailyMissionState"));
			// Before 1000 more points GiveReward pays nothing, and the 100 is only the daily
			// reward. Adding 1000 to the total and reopening the panel lets the 300 be collected.
			DailyMission.instance.GiveReward();
			Assert.Equal(100, GameData.LoadCoin());
			Missions.instance.totalDistance += 1000;
			play.Click("CloseDailyMission");
			play.Click("OpenDailyMission");
			play.Click("doDailyMissionButton");
			Assert.Equal(400, GameData.LoadCoin());
		}
	}

	[Fact]
	public void OptionsSoundLanguageCoinsAndNewsOpenClose()
	{
		using (Play play = new Play())
		{
			Assert.False(play.IsOpen("newsPanel"));
			Assert.Equal(AppEventHandler.bundleVersion, GameData.LoadBundleVersion());
			play.Click("DoDailyReward");
			play.Click("OpenOptions");
			Assert.Equal("Sound ON", play.Label("soundLabel"));
			play.Click("MMSound");
			Assert.Equal("Sound OFF", play.Label("soundLabel"));
			Assert.True(AudioListener.pause);
			play.Click("MMChangeLanguage");
			Assert.Equal("Spanish", play.Label("language"));
			// After the switch to Spanish, the back key's quit dialog comes up with its localized
			// title.
			Host.KeyUp(KeyCode.Escape);
			Host.Frame();
			Assert.Equal("Salir", Dialog.current.title);
			Dialog.current.Answer(false);
			play.Click("MMChangeLanguage");
			Assert.Equal("English", play.Label("language"));
			play.Click("CloseOptions");
			Assert.False(play.IsOpen("optionsPanel"));
			play.Click("OpenCoinsAndBills");
			Assert.True(play.IsOpen("coinsAndBillsPanel"));
			play.Click("CloseCoinsAndBills");
			Assert.False(play.IsOpen("coinsAndBillsPanel"));
			// With an older version saved, the next start shows the news for the current version,
			// and the sound setting survives the restart. The news shows only once: the start
			// after that keeps it closed.
			GameData.SaveBundleVersion("1.0.0");
			play.Restart();
			Assert.True(AudioListener.pause);
			Assert.Equal("Sound OFF", play.Label("soundLabel"));
			Assert.Equal("Version " + AppEventHandler.bundleVersion, play.Label("newsText"));
			play.Click("CloseNews");
			Assert.False(play.IsOpen("newsPanel"));
			play.Restart();
			Assert.False(play.IsOpen("newsPanel"));
			play.Click("OpenOptions");
			play.Click("MMSound");
			Assert.False(AudioListener.pause);
			Assert.True(GameData.LoadSound());
		}
	}

	[Fact]
	public void LeaderboardAsksToSignInAndSocialPagesPayOnReturn()
	{
		using (Play play = new Play())
		{
			play.Click("DoDailyReward");
			play.Click("OpenOptions");
			// Signed out, the leaderboard button asks to sign in first. Answering yes signs in,
			// shows the leaderboard and clears the pending flag, and later clicks show it with no
			// dialog.
			Assert.DoesNotContain("leaderboard LEADERBOARD_ID", Play.Printed(() => play.Click("OMLeaderboard")));
			Assert.Equal("Sign in", Dialog.current.title);
			Assert.Contains("leaderboard LEADERBOARD_ID", Play.Printed(() => Dialog.current.Answer(true)));
			Assert.True(GameData.LoadPlayerConnected());
			Assert.False(GameData.LoadShowingLeaderboard());
			Assert.Contains("leaderboard LEADERBOARD_ID", Play.Printed(() => play.Click("OMLeaderboard")));
			Assert.Null(Dialog.current);
			// What the rate button prints depends on network reachability, so the expectations
			// branch on it.
			bool online = Application.internetReachability != NetworkReachability.NotReachable;
			string printed = Play.Printed(() => { play.Click("OMRateUs"); play.Click("OMSendFeedback"); play.Click("facebookButton"); });
			Assert.Contains(online ? "[url] " : "[rate] no network", printed);
			Assert.Contains("mail to support@studio.example", printed);
			Assert.Contains("open url: https://www.facebook.com/", printed);
			Assert.Contains("store page:", Play.Printed(() => play.Click("MMCrossPromotionUp")));
			// Coming back to the app after the social pages pays 200 coins on top of the daily 100
			// and disables facebookButton when online; offline, neither changes.
			Host.Send("OnApplicationPause", true);
			Host.Send("OnApplicationPause", false);
			Assert.Equal(online ? "300" : "100", play.Label("totalCoins"));
			Assert.Equal(!online, GUIControllerGP.instance.facebookButton.isEnabled);
		}
	}

	[Fact]
	public void TestButtonsToggleTheMusicAndThePlayScreen()
	{
		using (Play play = new Play())
		{
			play.Click("DoDailyReward");
			AudioSource music = SoundManager.instance.musicSound;
			// Each sound test press swaps the music and nitro-music volumes between 0 and 0.8 and
			// flips noMusicyesSound; each GUI test press swaps which play GUI is active.
			music.volume = 0.8f;
			SoundManager.instance.musicNitro.volume = 0;
			play.Click("MMTestButtonSound");
			Assert.Equal(0f, music.volume);
			Assert.Equal(0.8f, SoundManager.instance.musicNitro.volume);
			Assert.True(GUIControllerGP.instance.noMusicyesSound);
			play.Click("MMTestButtonSound");
			Assert.Equal(0.8f, music.volume);
			Assert.Equal(0f, SoundManager.instance.musicNitro.volume);
			Assert.False(GUIControllerGP.instance.noMusicyesSound);
			play.Click("MMTestButtonGUI");
			Assert.True(GUIControllerGP.instance.playGUI2.activeSelf && !GUIControllerGP.instance.playGUI1.activeSelf);
			play.Click("MMTestButtonGUI");
			Assert.True(GUIControllerGP.instance.playGUI1.activeSelf && !GUIControllerGP.instance.playGUI2.activeSelf);
		}
	}

	[Fact]
	public void BackKeyAsksToQuitAndAPhoneSchedulesTheNotifications()
	{
		using (Play play = new Play(RuntimePlatform.Android))
		{
			// On a phone the back key asks to quit. Answering no keeps the app running; answering
			// yes quits and schedules seven notifications.
			Host.KeyUp(KeyCode.Escape);
			Host.Frame();
			Assert.Equal("Quit", Dialog.current.title);
			Dialog.current.Answer(false);
			play.Wait(0.1f);
			Assert.False(Host.quit);
			Host.KeyUp(KeyCode.Escape);
			Host.Frame();
			string printed = Play.Printed(() => Dialog.current.Answer(true));
			Assert.True(Host.quit);
			Assert.Equal(7, Regex.Matches(printed, "notification in").Count);
		}
	}
}
