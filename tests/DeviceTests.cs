/*
 * Whole-game tests run through Play: each starts the game on its own saved-data folder, advances
 * simulated time with Wait, presses buttons by name and calls Bridge callbacks as the native side
 * would. They cover ads, audio and notifications on a phone, sign-in results against the saved
 * high score, the screen profile chosen for a resolution, the race's world curve and siren, the
 * day-night cycle and ramp geometry.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using AlleTro;
using Xunit;

public class DeviceTests
{
	[Fact]
	public void PhoneShowsInterstitialsOnTheMenuAnswersAdsAndSchedulesNotifications()
	{
		using (Play play = Play.With(() => GameData.SaveTutorial(false), RuntimePlatform.Android))
		{
			List<string> shown = new List<string>();
			// Start resets every public static field of Bridge, so a listener has to be added
			// after each start; the same subscription is made again after the later restart.
			Bridge.InterstitialAdDisplayListenerDelegate += (state, tag) => shown.Add(tag);
			AppEventHandler.ResetAdvertisingTimer();
			// The ad timer was just reset, so nothing shows at 29 s and exactly one main-menu
			// interstitial has shown by 31 s.
			play.Wait(29);
			Assert.Empty(shown);
			play.Wait(2);
			Assert.Equal(new[] { "main-menu" }, shown);
			play.Click("OpenMissions");
			// While the missions panel is open, 31 more seconds bring no ad; closing it shows the
			// second one at once.
			play.Wait(31);
			Assert.Single(shown);
			play.Click("CloseMissions");
			Assert.Equal(2, shown.Count);
			// The audio_starting and audio_finished states pause and then unpause AudioListener
			// around the ad.
			Bridge.InterstitialAdDisplayListenerDelegate("audio_starting", "main-menu");
			Assert.True(AudioListener.pause);
			Bridge.InterstitialAdDisplayListenerDelegate("audio_finished", "main-menu");
			Assert.False(AudioListener.pause);
			// The first completed free-coins reward is read on the menu's coin label and the
			// second, after MMNext, on the shop's label, which must read 50 more.
			Bridge.IncentivizedAdDisplayListenerDelegate("incentivized_result_complete", "free-coins");
			Assert.Equal("100", play.Label("totalCoins"));
			play.Click("MMNext");
			Bridge.IncentivizedAdDisplayListenerDelegate("incentivized_result_complete", "free-coins");
			Assert.Equal("150", play.Label("shopTotalCoins"));
			// Pausing on a phone prints seven scheduled notifications; resuming prints their
			// cancellation.
			Assert.Equal(7, Regex.Matches(Play.Printed(() => Host.Send("OnApplicationPause", true)), "notification in").Count);
			Assert.Contains("notifications cancelled", Play.Printed(() => Host.Send("OnApplicationPause", false)));
			// With no-ads saved, 31 seconds pass after the restart without any interstitial.
			GameData.SaveNoAds(true);
			play.Restart(RuntimePlatform.Android);
			shown.Clear();
			Bridge.InterstitialAdDisplayListenerDelegate += (state, tag) => shown.Add(tag);
			play.Wait(31);
			Assert.Empty(shown);
		}
	}

	[Fact]
	public void SignInResultsUnlockAchievementsKeepTheBetterScoreAndSaveDisconnection()
	{
		using (Play play = Play.With(() => { GameData.SaveHighScore(12000); GameData.SaveShowingLeaderboard(true); }))
		{
			// Signing in with a saved 12000 unlocks the regular-horse achievement but not the fast
			// one, reports 12000, opens the pending leaderboard and clears its flag.
			string printed = Play.Printed(() => Bridge.OnGameCenterAuth(true));
			Assert.Contains("achievement unlocked: achievement_regular_horse", printed);
			Assert.DoesNotContain("achievement_fast_horse", printed);
			Assert.Contains("leaderboard LEADERBOARD_ID", printed);
			Assert.Contains("score 12000 reported", printed);
			Assert.True(GameData.LoadPlayerConnected());
			Assert.False(GameData.LoadShowingLeaderboard());
			// A loaded 20000 above the local 12000 is taken without reporting; a later lower 500
			// makes the local 20000 be reported; a failed load leaves 20000 even though it carries
			// 90000.
			Assert.DoesNotContain("reported", Play.Printed(() => Bridge.OnScoreLoaded(true, 20000)));
			Assert.Equal("20000", play.Label("highScore"));
			Assert.Contains("score 20000 reported", Play.Printed(() => Bridge.OnScoreLoaded(true, 500)));
			Bridge.OnScoreLoaded(false, 90000);
			Assert.Equal(20000, GameData.LoadHighScore());
			Bridge.OnPlayerDisconnected();
			Assert.False(GameData.LoadPlayerConnected());
		}
	}

	[Fact]
	public void ExactScreenSizePicksItsProfileAndTheGuiFollows()
	{
		// 960×640 matches the iPhone4 profile exactly: manual height 640, constrained scaling,
		// 28-point labels and a top bar of 0.15 × 640 = 96 pixels.
		using (Play play = new Play(RuntimePlatform.WindowsPlayer, 960, 640))
		{
			Assert.Equal("iPhone4", GUIResolution.instance.GetDevice().name);
			UIRoot root = (UIRoot)Resources.FindObjectsOfTypeAll(typeof(UIRoot))[0];
			Assert.Equal(640, root.manualHeight);
			Assert.Equal(UIRoot.Scaling.Constrained, root.scalingStyle);
			Assert.Equal(28, play.scene.Label("totalCoins").fontSize);
			UIStretch bar = Play.Find("TopBar").GetComponent<UIStretch>();
			Assert.Equal(new Vector2(1f, 0.15f), bar.relativeSize);
			Assert.Equal(96, bar.GetComponent<UIWidget>().height);
			Assert.Equal(960, Play.Find("Background").GetComponent<UITexture>().mainTexture.width);
		}
	}

	[Fact]
	public void ProfileIsTheExactSizeFirstThenTheNearestAspect()
	{
		using (Play play = new Play(RuntimePlatform.WindowsPlayer, 1024, 768))
		{
			Assert.Equal("iPad", GUIResolution.instance.GetDevice().name);
			Assert.Equal(1024, Play.Find("Background").GetComponent<UITexture>().mainTexture.width);
		}
		using (Play play = new Play(RuntimePlatform.WindowsPlayer, 2048, 1536))
		{
			Assert.Equal("iPad2x", GUIResolution.instance.GetDevice().name);
			// Double the iPad size gets its own profile, whose manual height of 768 is half the
			// screen height.
			Assert.Equal(768, ((UIRoot)Resources.FindObjectsOfTypeAll(typeof(UIRoot))[0]).manualHeight);
		}
		// 1920×1080 matches no exact size, so the nearest aspect wins: 16:9 is about 1.78, closest
		// to iPhone5's 1136×640 (1.775), which sets the height, font, bar and background.
		using (Play play = new Play(RuntimePlatform.WindowsPlayer, 1920, 1080))
		{
			Assert.Equal("iPhone5", GUIResolution.instance.GetDevice().name);
			Assert.Equal(640, ((UIRoot)Resources.FindObjectsOfTypeAll(typeof(UIRoot))[0]).manualHeight);
			Assert.Equal(32, play.scene.Label("totalCoins").fontSize);
			Assert.Equal(new Vector2(1f, 0.12f), Play.Find("TopBar").GetComponent<UIStretch>().relativeSize);
			Assert.Equal(1136, Play.Find("Background").GetComponent<UITexture>().mainTexture.width);
		}
	}

	[Fact]
	public void WorldCurvesWhileRacingAndSirensLightNearThePlayer()
	{
		using (Play play = Play.With(() => GameData.SaveTutorial(false)))
		{
			SettingMaterial world = SettingMaterial.instance;
			play.Wait(3);
			Assert.Equal(0f, world.offset.x);
			play.Race();
			GameObject police = GameController.instace.GetEnemyFollowController().gameObject;
			Assert.True(police.GetComponent<AudioSource>().isPlaying);
			Assert.False(Play.Find("PatrolCar").GetComponent<AudioSource>().isPlaying);
			// The flare is sampled over one second of 30 frames and its peak kept, since a single
			// frame can catch the light dim.
			float flare = 0;
			for (int i = 0; i < 30; i++, play.Wait(1f / 30))
				flare = Mathf.Max(flare, police.GetComponent<PoliceSiren>().blueLight.GetComponent<LensFlare>().brightness);
			Assert.True(flare > 0.5f);
			// Waits up to 20 s in half-second steps for the curve to begin, stopping early if the
			// horse runs out of lives.
			for (int i = 0; i < 40 && world.offset.x == 0 && GameAttribute.gameAttribute.life > 0; i++)
				play.Wait(0.5f);
			Assert.NotEqual(0f, world.offset.x);
			// 0.2 s later the material's _QOffset must have moved off 0 and be within 0.5 of the
			// target offset.
			play.Wait(0.2f);
			Vector4 shown = world.materials[0].GetVector("_QOffset");
			Assert.True(shown.x != 0 && Mathf.Abs(world.offset.x - shown.x) <= 0.5f);
		}
	}

	[Fact]
	public void DayTurnsToNightWithRainAndBack()
	{
		using (Play play = new Play())
		{
			play.Click("DoDailyReward");
			SettingMaterial world = SettingMaterial.instance;
			GameObject rain = GameController.instace.rainParticles;
			// At 15 s it is still day and the material uses the base brightness; by 35 s night has
			// brought rain, lightning, the rain sound, a blended skybox and dimmer clouds; by 65 s
			// day is back.
			play.Wait(15);
			Assert.Equal(world.brightness, world.materials[0].GetFloat("_Brightness"));
			Assert.False(world.IsNight() || rain.activeSelf);
			play.Wait(20);
			Assert.True(world.IsNight());
			Assert.True(rain.activeSelf && GameController.instace.lightningParticles.activeSelf);
			Assert.True(SoundManager.instance.rainSound.isPlaying);
			Assert.True(RenderSettings.skybox.GetFloat("_Blend") > 0.4f);
			Assert.True(world.materials[0].GetFloat("_Brightness") <= world.brightnessMin);
			Assert.True(GameController.instace.cloudParticles.particleSystem.startColor.r < 0.9f);
			play.Wait(30);
			Assert.False(world.IsNight() || rain.activeSelf);
			Assert.False(SoundManager.instance.rainSound.isPlaying);
		}
	}

	[Fact]
	public void RampsAnswerTheirGeometryAndTheFrameRateIsSet()
	{
		using (Play play = new Play())
		{
			Assert.Equal(30, Application.targetFrameRate);
			Ramp start = Play.Find("RampStart").GetComponent<Ramp>();
			Transform ground = Play.Find("GroundRamp").transform;
			Assert.Same(ground, start.GetRamp());
			Assert.Same(Play.Find("Platform").transform, start.GetPlatform());
			Assert.True(start.PlatformAfterRamp());
			Assert.False(start.MultiplePlatformAfterRamp());
			// The height follows the platform's y scale: 2.5 at scale 1 and 3 at y scale 2.
			Assert.Equal(2.5f, start.GetPlatformHeight(), 3);
			start.GetPlatform().localScale = new Vector3(1, 2, 1);
			Assert.Equal(3f, start.GetPlatformHeight(), 3);
			Assert.True((ground.forward - start.GetRampRot() * Vector3.forward).magnitude < 0.001f);
			// The inverse rotation mirrors the slope: forward comes out with the ground's y
			// negated and its z kept.
			Vector3 down = start.GetRampInvRot() * Vector3.forward;
			Assert.Equal(-ground.forward.y, down.y, 3);
			Assert.Equal(ground.forward.z, down.z, 3);
		}
	}
}
