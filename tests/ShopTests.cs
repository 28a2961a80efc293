/*
 * Checks the horse shop, upgrades, single-use items and store purchases by driving a Play session
 * through button clicks and carousel drags. Each test opens a Play, either plain or with a setup
 * action that first writes GameData saves. It then checks labels, open panels, GameData and the
 * current Message or Dialog. Store answers are given either by calling the Bridge callbacks
 * directly or by subscribing to OnTransactionComplete to record which product id was asked for.
 * Restart shows which values come back from the saves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using AlleTro;
using Xunit;

public class ShopTests
{
	[Fact]
	public void DragShowsTheNextHorseAndNextKeepsOnlyAnUnlockedOne()
	{
		using (Play play = new Play())
		{
			// With no tutorial save, taking the daily reward and pressing MMNext leads to
			// playPanel rather than the shop; the later sessions save the tutorial as off so
			// MMNext opens the shop.
			play.Click("DoDailyReward");
			play.Click("MMNext");
			Assert.True(play.IsOpen("playPanel"));
		}
		using (Play play = Play.With(() => { GameData.SaveTutorial(false); GameData.SaveUnlockCar(true, 1); GameData.SaveNitroLevel(1, 1); }))
		{
			// A 30-unit drag leaves horse 0 shown, since it still reads Unlocked.
			play.scene.Drag(-30);
			Assert.Equal("Unlocked", play.Label("carCost"));
			// A 100-unit negative drag from horse 0 wraps to horse 3, the one priced in euros.
			play.scene.Drag(-100);
			Assert.Equal("0,99 €", play.Label("carCost"));
			// MMNext on a locked horse opens neither the shop nor anything else, and the selection
			// is not saved.
			play.Click("MMNext");
			Assert.True(play.IsOpen("initialPanel"));
			Assert.False(play.IsOpen("shopPanel"));
			// Two forward steps go 3 → 0 → 1, the horse unlocked in setup whose nitro level 1
			// shows as 1/3.
			play.scene.Drag(100);
			play.scene.Drag(100);
			Assert.Equal("Unlocked", play.Label("carCost"));
			Assert.Equal("1/3", play.Label("nitroBar"));
			play.Click("MMNext");
			Assert.True(play.IsOpen("shopPanel"));
			Assert.Equal(1, PlayerPrefs.GetInt("SelectPlayer"));
			play.Click("MMBack");
			Assert.True(play.IsOpen("initialPanel"));
			Assert.False(play.IsOpen("shopPanel"));
		}
	}

	[Fact]
	public void BuyingAHorsePaysItsPriceUnlocksAndSavesIt()
	{
		using (Play play = Play.With(() => GameData.SaveCoin(600)))
		{
			play.scene.Drag(100);
			// Horse 1 costs 500 coins, so 600 leaves 100 once it is bought.
			Assert.Equal("500 coins", play.Label("carCost"));
			play.Click("buyCarButton");
			Assert.Equal("Unlocked", play.Label("carCost"));
			Assert.Equal("100", play.Label("totalCoins"));
			// Once the horse is owned, the buy button can no longer be clicked.
			Assert.False(play.scene.Click("buyCarButton"));
			// Restart reloads from the saves, so these asserts prove the purchase was written and
			// not only shown.
			play.Restart();
			Assert.True(GameData.LoadUnlockCar(1));
			Assert.Equal(100, GameData.LoadCoin());
		}
	}

	[Fact]
	public void HorsesArePaidInTheirOwnPriceType()
	{
		using (Play play = Play.With(() => { GameData.SaveCoin(1000); GameData.SaveBill(25); }))
		{
			// Going back from horse 0 reaches horse 3, which is paid in euros through the store;
			// an unavailable store must clear the buying flag and leave the horse locked.
			play.scene.Drag(-100);
			play.Click("buyCarButton");
			Assert.Equal("Store unavailable", Message.current.title);
			Message.current.Close();
			Assert.False(GameData.LoadUnlockCar(3));
			Assert.False(ShopCharacter.instance.buying);
			play.scene.Drag(-100);
			Assert.Equal("20 horseshoes", play.Label("carCost"));
			play.Click("buyCarButton");
			Assert.True(GameData.LoadUnlockCar(2));
			// 25 − 20 = 5 horseshoes, and the 1000 coins stay untouched because horse 2 is charged
			// only in horseshoes.
			Assert.Equal(5, GameData.LoadBill());
			Assert.Equal(1000, GameData.LoadCoin());
		}
	}

	[Fact]
	public void TooFewCoinsOrHorseshoesOfferThePackThatIsEnoughWhenTheStoreIsConnected()
	{
		using (Play play = Play.With(() => { GameData.SaveCoin(100); GameData.SaveBill(5); }))
		{
			// The offer dialog appears only when both flags are set; the next test shows the plain
			// message when they are not.
			Bridge.IsStoreLoaded = Bridge.IsConnected = true;
			string asked = null;
			Bridge.OnTransactionComplete += (state, id, error, paid) => asked = id;
			play.scene.Drag(100);
			play.Click("buyCarButton");
			Assert.Equal("Not enough coins", Dialog.current.title);
			// 500 − 100 = 400 coins short, and the offered pack is the one saved as the package to
			// buy.
			Assert.StartsWith("You need 400 more coins. Buy 1000 coins", Dialog.current.message);
			Assert.Equal(AppEventHandler.StackOfCoinsId, GameData.LoadPackageToBuy());
			Dialog.current.Answer(true);
			Assert.Equal(AppEventHandler.StackOfCoinsId, asked);
			// The store answers unpaid, so a message follows and has to be closed before the next
			// click.
			Message.current.Close();
			play.scene.Drag(100);
			asked = null;
			play.Click("buyCarButton");
			Assert.Equal("Not enough horseshoes", Dialog.current.title);
			Assert.Equal(AppEventHandler.HeapOfNutsId, GameData.LoadPackageToBuy());
			// Declining sends no transaction, and no coins, horseshoes or unlocks change.
			Dialog.current.Answer(false);
			Assert.Null(asked);
			Assert.False(GameData.LoadUnlockCar(1) || GameData.LoadUnlockCar(2));
			Assert.Equal(100, GameData.LoadCoin());
			Assert.Equal(5, GameData.LoadBill());
		}
	}

	[Fact]
	public void TooFewCoinsWithoutTheStoreShowTheNotEnoughMessage()
	{
		using (Play play = Play.With(() => GameData.SaveCoin(100)))
		{
			play.scene.Drag(100);
			// Printed captures the output written during the click, where the message appears as a
			// "message:" line.
			string printed = Play.Printed(() => play.Click("buyCarButton"));
			Assert.Contains("message: Not enough coins - You need 400 more coins.", printed);
			Assert.Null(Dialog.current);
			Assert.False(GameData.LoadUnlockCar(1));
			Assert.Equal(100, GameData.LoadCoin());
		}
	}

	[Fact]
	public void AnUpgradeIsPaidAndSavedForTheSelectedHorse()
	{
		using (Play play = Play.With(() => { GameData.SaveTutorial(false); GameData.SaveCoin(150); }))
		{
			play.Click("MMNext");
			Assert.Equal("100 coins", play.Label("nitroCost"));
			// Level 0 → 1 costs 100 coins (150 − 100 = 50), and the next level is priced at 300.
			play.Click("MMUpgradeNitro");
			Assert.Equal("1/3", play.Label("shopNitroBar"));
			Assert.Equal("300 coins", play.Label("nitroCost"));
			Assert.Equal("50", play.Label("shopTotalCoins"));
			Assert.Equal(1, GameData.LoadNitroLevel(0));
			// Upgrades are stored per horse, so horse 1 keeps level 0.
			Assert.Equal(0, GameData.LoadNitroLevel(1));
			play.Restart();
			Assert.Equal("1/3", play.Label("nitroBar"));
		}
	}

	[Fact]
	public void UpgradesStopAtTheTopLevel()
	{
		using (Play play = Play.With(() => { GameData.SaveTutorial(false); GameData.SaveCoin(1000); GameData.SaveBill(20); }))
		{
			play.Click("MMNext");
			// Top level is 2, so the third click on each upgrade is neither applied nor charged.
			for (int i = 0; i < 3; i++) play.Click("MMUpgradeMagnet");
			Assert.Equal("2/2", play.Label("shopMagnetBar"));
			for (int i = 0; i < 3; i++) play.Click("MMUpgradeMultScore");
			Assert.Equal(2, GameData.LoadMagnetLevel(0));
			Assert.Equal(2, GameData.LoadMultScoreLevel(0));
			// The four paid upgrade steps cost 750 coins and 10 horseshoes in total, leaving 250
			// coins.
			Assert.Equal(1000 - 150 - 400 - 200, GameData.LoadCoin());
			Assert.Equal(10, GameData.LoadBill());
		}
	}

	[Fact]
	public void SingleUseItemsAndTheBoxArePaidCountedAndSaved()
	{
		using (Play play = Play.With(() => { GameData.SaveTutorial(false); GameData.SaveCoin(1000); GameData.SaveBill(5); }))
		{
			play.Click("MMNext");
			play.Click("MMShowSingleUseItems");
			play.Click("MMBuyImpulse");
			play.Click("MMBuyShield");
			play.Click("MMBuyFullMultiply");
			Assert.Equal("1", play.Label("impulseAmount"));
			Assert.Equal("1", play.Label("shieldAmount"));
			Assert.Equal("1", play.Label("fullMultiplyAmount"));
			// The three items together cost 90 coins and all 5 horseshoes.
			Assert.Equal(910, GameData.LoadCoin());
			Assert.Equal(0, GameData.LoadBill());
			// The box costs 250 coins (910 → 660) and grants one item kind, named by boxItem, with
			// the amount shown in boxAmount.
			play.Click("MMBuyBox");
			Assert.True(play.IsOpen("boxPanel"));
			string item = play.Label("boxItem");
			int gain = int.Parse(play.Label("boxAmount").TrimStart('+'));
			// Each expected count adds the gain only when the box named that kind, so the test
			// works whatever the box chose.
			Assert.Equal(660 + (item == "Coins" ? gain : 0), GameData.LoadCoin());
			Assert.Equal(item == "Horseshoes" ? gain : 0, GameData.LoadBill());
			Assert.Equal(1 + (item == "Impulse" ? gain : 0), GameData.LoadImpulses());
			Assert.Equal(1 + (item == "Shield" ? gain : 0), GameData.LoadShields());
			Assert.Equal(1 + (item == "Full multiply" ? gain : 0), GameData.LoadFullMultiplys());
			Assert.Equal(GameData.LoadShields().ToString(), play.Label("shieldAmount"));
			// The box panel closes by itself within 2.5 seconds.
			play.Wait(2.5f);
			Assert.False(play.IsOpen("boxPanel"));
		}
	}

	[Fact]
	public void SingleUseItemsStopAtTheLimitAlsoFromTheBox()
	{
		int max = 0;
		using (Play play = Play.With(() => {
			// The limit is read from the running GameController inside setup, so the saves can be
			// placed at and just below it.
			max = GameController.instace.consumibleItemsMax;
			GameData.SaveTutorial(false); GameData.SaveCoin(5000); GameData.SaveBill(50);
			GameData.SaveImpulses(max - 1); GameData.SaveShields(max); GameData.SaveFullMultiplys(max); }))
		{
			play.Click("MMNext");
			play.Click("MMShowSingleUseItems");
			// The second impulse and the shield and full multiply already at the limit are refused
			// without charge, so only 40 coins are spent.
			play.Click("MMBuyImpulse");
			play.Click("MMBuyImpulse");
			play.Click("MMBuyShield");
			play.Click("MMBuyFullMultiply");
			Assert.Equal(max.ToString(), play.Label("impulseAmount"));
			Assert.Equal(4960, GameData.LoadCoin());
			Assert.Equal(50, GameData.LoadBill());
			// The eight boxes can all be paid for from the coins left, so the counts staying at
			// max show that box rewards are capped too.
			for (int i = 0; i < 8; i++) play.Click("MMBuyBox");
			Assert.Equal(max, GameData.LoadImpulses());
			Assert.Equal(max, GameData.LoadShields());
			Assert.Equal(max, GameData.LoadFullMultiplys());
		}
	}

	[Fact]
	public void StorePurchasesAnswerUnpaidAndGrantNothing()
	{
		using (Play play = Play.With(() => { GameData.SaveTutorial(false); GameData.SaveCoin(100); }))
		{
			List<string> asked = new List<string>();
			Bridge.OnTransactionComplete += (state, id, error, paid) => asked.Add(id);
			play.Click("MMNext");
			play.Click("OpenCoinsAndBills");
			// Each button sends its product id to the store, which answers unpaid.
			foreach (string button in new[] { "noAdsBttShop", "coinsx2BttShop", "buyCoinsButtons2", "buyBillsButtons3" })
			{
				play.Click(button);
				Assert.Equal("Store unavailable", Message.current.title);
				Message.current.Close();
			}
			// The ids are recorded in click order, one for each button.
			Assert.Equal(new[] { AppEventHandler.NoAdsId, AppEventHandler.DoubleCoinsId, AppEventHandler.PileOfCoinsId, AppEventHandler.CrateOfNutsId }, asked);
			Assert.False(GameData.LoadNoAds() || GameData.LoadCoinsx2() || ShopCharacter.instance.buying);
			Assert.Equal(100, GameData.LoadCoin());
			Assert.Equal(0, GameData.LoadBill());
			play.Click("CloseCoinsAndBills");
			play.Click("MMBack");
			play.Click("OpenOptions");
			// Restore with the store unavailable only prints a failure line.
			Assert.Contains("message: Restore failed", Play.Printed(() => play.Click("OMRestore")));
		}
	}

	[Fact]
	public void PaidStoreAnswersGrantTheirProducts()
	{
		using (Play play = Play.With(() => GameData.SaveCoin(100)))
		{
			// A paid answer is enough for the no-ads and double-coins products; it saves them,
			// sets the GameController flags and disables their buttons.
			Bridge.OnTransactionComplete("", AppEventHandler.NoAdsId, "", true);
			Bridge.OnTransactionComplete("", AppEventHandler.DoubleCoinsId, "", true);
			Assert.True(GameData.LoadNoAds() && GameController.instace.noAds);
			Assert.True(GameData.LoadCoinsx2() && GameController.instace.coinsx2);
			Assert.False(GUIControllerGP.instance.noAdsBttShop.isEnabled || GUIControllerGP.instance.coinsx2BttBuyCoins.isEnabled);
			// A paid answer for a coin pack still shows "Store unavailable" and credits nothing;
			// the coins come only from OnProductConsumed below.
			Bridge.OnTransactionComplete("", AppEventHandler.StackOfCoinsId, "", true);
			Assert.Equal("Store unavailable", Message.current.title);
			Message.current.Close();
			Assert.Equal(100, GameData.LoadCoin());
			// Consuming the coin pack adds 1000 coins (100 → 1100), and the horseshoe pack adds
			// 50.
			Bridge.OnProductConsumed(true, AppEventHandler.StackOfCoinsId, "");
			Bridge.OnProductConsumed(true, AppEventHandler.HeapOfNutsId, "");
			Assert.Equal("1100", play.Label("totalCoins"));
			Assert.Equal(50, GameData.LoadBill());
			play.Restart();
			Assert.Equal("DONE!", play.Label("noAdsShop"));
			Assert.Equal("DONE!", play.Label("coinsx2BuyCoins"));
		}
	}

	// The stand-in's store answers its connection and product list unpaid at once, so the answers are given here.
	[Fact]
	public void StoreSyncRefundsWhatTheStoreDoesNotReport()
	{
		using (Play play = new Play())
		{
			Bridge.OnTransactionComplete("", AppEventHandler.NoAdsId, "", true);
			Bridge.OnTransactionComplete("", AppEventHandler.DoubleCoinsId, "", true);
			AppEventHandler app = Host.objects.Select(o => o.GetComponent<AppEventHandler>()).First(a => a != null);
			// The billing-connected answer raises a "Store error" message, which has to be closed
			// before the product list is answered.
			Play.Answer(app, "OnBillingConnected", true);
			Assert.Equal("Store error", Message.current.title);
			Message.current.Close();
			// Once the product list is finished, products that were granted but are not reported
			// by the store are taken back, and their buttons are enabled again.
			Play.Answer(app, "OnRetriveProductsFinised", true);
			Assert.False(GameData.LoadNoAds() || GameController.instace.noAds);
			Assert.False(GameData.LoadCoinsx2() || GameController.instace.coinsx2);
			Assert.True(GUIControllerGP.instance.noAdsBttShop.isEnabled && GUIControllerGP.instance.coinsx2BttShop.isEnabled);
		}
	}

	[Fact]
	public void FreeCoinsComeAtOnceOffPhonesAndAskForAVideoOnPhones()
	{
		using (Play play = Play.With(() => GameData.SaveTutorial(false)))
		{
			// MMFreeCoins cannot be clicked from the initial panel, only from the shop.
			Assert.False(play.scene.Click("MMFreeCoins"));
			play.Click("MMNext");
			play.Click("MMFreeCoins");
			// Off phones the coins come at once: the Android run shows a start of 100, so the gift
			// is 50.
			Assert.Equal("150", play.Label("totalCoins"));
		}
		using (Play play = Play.With(() => GameData.SaveTutorial(false), RuntimePlatform.Android))
		{
			play.Click("MMNext");
			// On Android the coins wait for a video, and with none available the count stays at
			// 100.
			Assert.Contains("message: No video available", Play.Printed(() => play.Click("MMFreeCoins")));
			Assert.Equal(100, GameData.LoadCoin());
		}
	}
}
