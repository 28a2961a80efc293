/*
 * Race tests run through Play with the tutorial turned off, so each Race starts the run after one
 * second. Helpers wait one frame (1/30 s) at a time for a condition and steer with horizontal
 * drags on the scene. The tests check lanes, side hits and the chasing police, the magnet and
 * multiplier, ramps, items, pause and app suspension, the save-me screen and how it is paid, the
 * score screen, and old saves on start.
 */
using UnityEngine;
using AlleTro;
using Xunit;

public class RaceTests
{
	/// <summary>
	/// The tutorial flag and any extra setup are saved after the daily reward and before the
	/// restart, so Race waits 1 s instead of 13.
	/// </summary>
	static Play Racer(System.Action setup = null)
	{
		return Play.With(() => { GameData.SaveTutorial(false); if (setup != null) setup(); });
	}

	/// <summary>
	/// Without steering, the run is left to go on until the save-me panel opens.
	/// </summary>
	static void Crash(Play play)
	{
		Until(play, () => play.IsOpen("saveMePanel"));
	}

	// Waits, a frame at a time, until the condition holds (at most the given seconds of game time).
	static void Until(Play play, System.Func<bool> condition, float seconds = 30)
	{
		// At 30 frames per simulated second, the default 30 s is 900 frames. The final assert
		// fails the test if the condition never held.
		for (int i = 0; i < seconds * 30 && !condition(); i++) play.Wait(1f / 30);
		Assert.True(condition());
	}

	// From the right lane, a swipe left into the next obstacle of the middle lane as it comes alongside.
	static void SideHit(Play play, Controller horse)
	{
		// The target is the nearest obstacle in any pattern that is more than 2 units ahead, which
		// passes over one already alongside.
		Transform next = null;
		foreach (GameObject pattern in PatternSystem.instance.patterns)
			foreach (Item item in pattern.GetComponentsInChildren<Item>())
				if (item.IsObstacle() && item.transform.position.z > horse.transform.position.z + 2 && (next == null || item.transform.position.z < next.position.z))
					next = item.transform;
		// Once that obstacle is within 1.5 units, the left drag sends the horse into its side.
		Until(play, () => next.position.z - horse.transform.position.z <= 1.5f);
		play.scene.Drag(-100);
	}

	[Fact]
	public void SwipesChangeLaneSoTheBarricadeIsPassed()
	{
		using (Play play = Racer())
		{
			play.Race();
			Controller horse = GameController.instace.GetPlayerController();
			// A drag of 100 moves one lane, to x=2, and a second drag has no effect at the edge.
			// The right lane passes the barricade, and two left drags reach the left lane at -2.
			play.scene.Drag(100);
			play.Wait(0.5f);
			Assert.Equal(2f, horse.transform.position.x);
			play.scene.Drag(100);
			play.Wait(0.5f);
			Assert.Equal(2f, horse.transform.position.x);
			float barricade = Play.Find("Obstacle_Barricade").transform.position.z;
			Until(play, () => horse.transform.position.z > barricade + 5);
			Assert.True(GameAttribute.gameAttribute.life > 0 && play.IsOpen("playPanel"));
			play.scene.Drag(-100);
			play.scene.Drag(-100);
			play.Wait(0.5f);
			Assert.Equal(-2f, horse.transform.position.x);
		}
	}

	[Fact]
	public void SideHitsSlowTheHorseBringThePoliceAndASecondBeforeTheCounterEndsIsCaught()
	{
		using (Play play = Racer())
		{
			play.Race();
			GameAttribute race = GameAttribute.gameAttribute;
			Controller horse = GameController.instace.GetPlayerController();
			Transform police = GameController.instace.GetEnemyFollowController().transform;
			play.scene.Drag(100);
			// A side hit is only tried once the counter is restored.
			Until(play, () => race.SideHitRestored());
			SideHit(play, horse);
			// Speed and gap are taken before the hit. The horse bounces back to x=2, loses one
			// side hit and more than 2 of speed, and within 2 s the police are closer.
			float speed = race.speed, gap = horse.transform.position.z - police.position.z;
			play.Wait(0.5f);
			Assert.Equal(2f, horse.transform.position.x);
			Assert.Equal(race.sideHitMax - 1, race.sideHit);
			Assert.True(race.speed < speed - 2);
			play.Wait(2);
			Assert.True(horse.transform.position.z - police.position.z < gap);
			// After the counter is restored the speed is above its earlier value. One hit is then
			// survived, but a second hit before restoration opens save-me.
			Until(play, () => race.SideHitRestored());
			Assert.True(race.speed > speed);
			SideHit(play, horse);
			play.Wait(0.5f);
			Assert.True(play.IsOpen("playPanel") && race.life > 0);
			SideHit(play, horse);
			play.Wait(0.5f);
			Assert.True(play.IsOpen("saveMePanel"));
		}
	}

	[Fact]
	public void UpgradedMagnetTakesCoinsOffTheLaneAndMultiplierDoublesTheScoreLonger()
	{
		using (Play play = Racer(() => { GameData.SaveMagnetLevel(2, 0); GameData.SaveMultScoreLevel(1, 0); }))
		{
			play.Race();
			GameAttribute race = GameAttribute.gameAttribute;
			Controller horse = GameController.instace.GetPlayerController();
			Until(play, () => horse.timeMagnet > 0);
			// At level 2 the magnet lasts longer than the base time plus one level's extra.
			Assert.True(horse.timeMagnet > horse.magnetTime + horse.magnetTimePerLevel);
			int coins = race.coin;
			Until(play, () => horse.timeMultiply > 0);
			// The horse stays in the middle lane, and the magnet has added 5 coins by the time the
			// multiplier starts.
			Assert.Equal(coins + 5, race.coin);
			Assert.Equal(0f, horse.transform.position.x);
			Assert.True(horse.timeMultiply > horse.multiplyTime);
			float z = horse.transform.position.z, score = race.distance;
			play.Wait(1f / 30);
			// With the multiplier on, one frame's score gain is twice the forward movement: 0.4
			// units adds 0.8 points.
			Assert.Equal(2 * (horse.transform.position.z - z), race.distance - score, 3);
		}
	}

	[Fact]
	public void RampCarriesTheHorseOverItsObstacle()
	{
		using (Play play = Racer())
		{
			play.Race();
			Controller horse = GameController.instace.GetPlayerController();
			float obstacle = Play.Find("Obstacle").transform.position.z;
			// Past the obstacle the horse rides at the platform's height, then jumps off and lands
			// back at 0.1.
			Until(play, () => horse.transform.position.z > obstacle);
			Assert.Equal(Play.Find("Platform").GetComponent<Ramp>().GetPlatformHeight(), horse.transform.position.y);
			Until(play, () => horse.timeJump > 0);
			Until(play, () => horse.timeJump == 0);
			Assert.Equal(0.1f, horse.transform.position.y);
			Assert.True(GameAttribute.gameAttribute.life > 0 && play.IsOpen("playPanel"));
		}
	}

	[Fact]
	public void StartMigratesOldHorsesJoinsTheStoreAndRestoresSignIn()
	{
		using (Play play = new Play())
		{
			Assert.False(play.IsOpen("newsPanel"));
			Assert.False(Bridge.IsPlayerConnected);
			// An older version, a horse unlocked at index 2 and a signed-in flag are written to
			// disk. The restart starts analytics, restores the sign-in, stores 3 under
			// Player3CrossVersion with no Player4 key, and shows the news.
			GameData.SaveBundleVersion("1.0.0");
			GameData.SaveUnlockCar(true, 2);
			GameData.SavePlayerConnected(true);
			GameData.SaveToDisk();
			string printed = Play.Printed(() => play.Restart());
			Assert.Contains("analytics session started", printed);
			Assert.True(Bridge.IsPlayerConnected);
			Assert.Equal(3, PlayerPrefs.GetInt("Player3CrossVersion"));
			Assert.False(PlayerPrefs.HasKey("Player4CrossVersion"));
			Assert.True(play.IsOpen("newsPanel"));
			// A completed transaction for the fourth player's product unlocks horse index 3.
			Bridge.OnTransactionComplete("", AppEventHandler.FourthPlayerId, "", true);
			Assert.True(GameData.LoadUnlockCar(3));
		}
	}

	[Fact]
	public void RaceRunsUsesItemsAndPausesAndSuspends()
	{
		using (Play play = Racer(() => { GameData.SaveImpulses(2); GameData.SaveShields(1); GameData.SaveFullMultiplys(1); }))
		{
			play.Race();
			GameAttribute race = GameAttribute.gameAttribute;
			Controller horse = GameController.instace.GetPlayerController();
			Assert.True(play.IsOpen("playPanel") && race.isPlaying && race.distance > 0);
			Assert.True(GameController.instace.GetEnemyFollowController().gameObject.activeSelf);
			Assert.Equal(((int)race.distance).ToString(), play.Label("score"));
			// Each use lowers its item's count: impulses go from 2 to 1, shields from 1 to 0, and
			// the saved full multiplies to 0.
			play.Click("GPUseImpulse");
			play.Click("GPUseShield");
			play.Click("GPUseFullMultiply");
			Assert.True(horse.IsImpulseActive() && horse.IsShieldActive() && horse.IsFullMultiplyActive());
			Assert.Equal("1", play.Label("hudImpulseAmount"));
			Assert.Equal("0", play.Label("hudShieldAmount"));
			Assert.Equal(0, GameData.LoadFullMultiplys());
			play.Click("GPPause");
			// While paused the distance holds for 2 s. Resuming shows a 3-second countdown during
			// which it still holds, and by 3.5 s the race runs on.
			float score = race.distance;
			play.Wait(2);
			Assert.True(play.IsOpen("pausePanel"));
			play.Click("GPResume");
			Assert.Equal("3", play.Label("resumeCountDown"));
			play.Wait(2);
			Assert.Equal(score, race.distance);
			play.Wait(1.5f);
			Assert.False(play.IsOpen("pausePanel"));
			Assert.True(race.distance > score);
			// Suspending the app pauses the race; on return the same countdown runs before the
			// distance grows again.
			Host.Send("OnApplicationPause", true);
			play.Wait(1);
			Assert.True(race.suspended && race.pause);
			score = race.distance;
			Host.Send("OnApplicationPause", false);
			play.Wait(3.5f);
			Assert.False(race.pause || race.suspended);
			Assert.True(race.distance > score);
		}
	}

	[Fact]
	public void CrashOpensSaveMeAndItsCountdownEndsInTheScore()
	{
		using (Play play = Racer(() => { GameData.SaveCoin(7); GameData.SaveCoinsx2(true); }))
		{
			play.Race();
			Crash(play);
			Assert.Equal("1 horseshoes", play.Label("saveMeCost"));
			// The first save-me costs 1 horseshoe and the video pays it. The second costs 2 and
			// counts down from 5, showing 3 after 2.5 s, and 3 more seconds end it on the score
			// screen.
			play.Click("GPSaveMeVideo");
			Assert.True(play.IsOpen("playPanel") && GameAttribute.gameAttribute.life > 0);
			Crash(play);
			Assert.Equal("2 horseshoes", play.Label("saveMeCost"));
			Assert.Equal("5", play.Label("saveMeCountDown"));
			play.Wait(2.5f);
			Assert.Equal("3", play.Label("saveMeCountDown"));
			string printed = Play.Printed(() => play.Wait(3));
			GameAttribute race = GameAttribute.gameAttribute;
			int score = (int)race.distance;
			Assert.True(play.IsOpen("scorePanel") && score > 0 && race.coin > 0);
			Assert.Equal(score.ToString(), play.Label("scoreScore"));
			// Saved coin doubling shows twice the race coins and saves 7 plus that. For example,
			// 10 race coins show as 20 and leave 27 saved.
			Assert.Equal((2 * race.coin).ToString(), play.Label("scoreCoins"));
			Assert.Equal(race.bill.ToString(), play.Label("scoreBills"));
			Assert.Equal(7 + 2 * race.coin, GameData.LoadCoin());
			Assert.Equal(race.bill, GameData.LoadBill());
			Assert.Equal(score, GameData.LoadHighScore());
			Assert.Contains("score " + score + " reported", printed);
		}
	}

	[Fact]
	public void SaveMePaysSavedHorseshoesFirstThenTheRaces()
	{
		using (Play play = Racer(() => GameData.SaveBill(1)))
		{
			play.Race();
			Crash(play);
			GameAttribute race = GameAttribute.gameAttribute;
			int raceBills = race.bill;
			// With one saved horseshoe, the first save-me takes it and leaves the race's
			// horseshoes untouched. The second costs 2: the one saved again, then one from the
			// race.
			play.Click("GPSaveMe");
			Assert.Equal(0, GameData.LoadBill());
			Assert.Equal(raceBills, race.bill);
			Assert.True(play.IsOpen("playPanel") && race.life > 0 && !race.pause);
			GameData.SaveBill(1);
			Crash(play);
			raceBills = race.bill;
			Assert.True(raceBills >= 1);
			play.Click("GPSaveMe");
			Assert.Equal(0, GameData.LoadBill());
			Assert.Equal(raceBills - 1, race.bill);
			Assert.False(play.IsOpen("saveMePanel"));
		}
	}

	[Fact]
	public void SaveMeWithTooFewHorseshoesShowsTheMessageOrSellsAPack()
	{
		using (Play play = Racer())
		{
			play.Race();
			Crash(play);
			GameAttribute.gameAttribute.bill = 0;
			play.Click("GPSaveMe");
			// With none saved or collected, the message asks for 1 more. Save-me is still open
			// after 6 s, longer than its 5-second countdown.
			Assert.Equal("Not enough horseshoes", Message.current.title);
			Assert.StartsWith("You need 1 more horseshoes.", Message.current.message);
			play.Wait(6);
			Assert.True(play.IsOpen("saveMePanel"));
			Message.current.Close();
			// With the store available, the shortfall offers a pack instead. Answering yes
			// requests BunchOfNutsId and saves that it came from save-me; once the pack is
			// consumed, save-me closes with 9 horseshoes saved and the race goes on.
			Bridge.IsStoreLoaded = Bridge.IsConnected = true;
			string asked = null;
			Bridge.OnTransactionComplete += (state, id, error, paid) => asked = id;
			play.Click("GPSaveMe");
			Assert.Equal("Not enough horseshoes", Dialog.current.title);
			Dialog.current.Answer(true);
			Assert.Equal(AppEventHandler.BunchOfNutsId, asked);
			Assert.True(GameData.LoadBuyingNutsFromSaveMe());
			Bridge.OnProductConsumed(true, AppEventHandler.BunchOfNutsId, "");
			play.Wait(0.5f);
			Assert.Equal(9, GameData.LoadBill());
			Assert.False(play.IsOpen("saveMePanel"));
			Assert.True(GameAttribute.gameAttribute.life > 0);
		}
	}

	[Fact]
	public void AfterTheRaceShareReplayHomeAndNext()
	{
		using (Play play = Racer(() => GameData.SaveUnlockCar(true, 1)))
		{
			// A drag on the showroom before the race picks the next horse, unlocked as index 1,
			// which after the replay is Thunder.
			play.scene.Drag(100);
			play.Race();
			Crash(play);
			play.Wait(6);
			string score = play.Label("scoreScore");
			Assert.Contains("beat my " + score + " points", Play.Printed(() => play.Click("ScoreShare")));
			// Replay goes through the shop, and the new run starts with empty score and coin
			// labels. Home from the pause menu returns to the initial panel with the saved coins
			// shown, and Next on the score screen leads there too.
			play.Click("GPReplay");
			play.Click("MMPlay");
			Assert.True(play.IsOpen("playPanel") && play.Label("score") == "" && play.Label("coins") == "");
			play.Wait(1);
			Assert.True(play.IsOpen("playPanel") && GameAttribute.gameAttribute.isPlaying);
			Assert.Equal("Thunder", GameController.instace.GetPlayerController().name);
			play.Click("GPPause");
			play.Click("GPHome");
			Assert.True(play.IsOpen("initialPanel"));
			Assert.False(play.IsOpen("playPanel") || play.IsOpen("pausePanel") || GameAttribute.gameAttribute.isPlaying);
			Assert.Equal(GameData.LoadCoin().ToString(), play.Label("totalCoins"));
			play.Race();
			Crash(play);
			play.Wait(6);
			play.Click("GPNext");
			Assert.True(play.IsOpen("initialPanel"));
			Assert.False(play.IsOpen("scorePanel"));
		}
	}
}
