// Stand-in for the maker's bridge to phone services: no store, no ads, a local player and leaderboard, printed requests.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlleTro {
	public class Bridge : MonoBehaviour {
		private const string BillingUnavailable = "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE";

		public static bool IsStoreLoaded;
		public static bool IsConnected;
		public static bool IsPlayerConnected;

		public static Action<bool> OnBillingConnected;
		public static Action<bool> OnRetrieveProductFinished;
		public static Action<string, string, string, bool> OnTransactionComplete;
		public static Action<bool, string, string> OnProductConsumed;
		public static Action<bool> OnRestoreComplete;
		public static Action<bool> OnGameCenterAuth;
		public static Action<bool, int> OnScoreLoaded;
		public static Action OnPlayerDisconnected;
		public static Action<string, string> InterstitialAdDisplayListenerDelegate;
		public static Action<string, string> VideoAdDisplayListenerDelegate;
		public static Action<string, string> IncentivizedAdDisplayListenerDelegate;

		private static Dictionary<string, int> bestScores = new Dictionary<string, int>();

		private static void Print(string line) {
			Console.WriteLine("[bridge] " + line);
		}

		// analytics
		public void startSessionGoogleAnalytics() {
			Print("analytics session started");
		}

		public void logEventGoogleAnalytics(string category, string action) {
			Print("analytics: " + category + " / " + action);
		}

		public void logEventGoogleAnalytics(string category, string action, string label) {
			Print("analytics: " + category + " / " + action + " / " + label);
		}

		public static void EnableAdvertisingIdCollection(bool enable) {
		}

		public static void EnableImmersiveMode() {
		}

		public static void addEventListener(string eventName) {
		}

		// store: never connects, so every request answers unpaid
		public static void addProduct(string productId) {
		}

		public static void SubscribeInAppPurchases() {
		}

		public static void loadStore() {
			if (OnBillingConnected != null) OnBillingConnected(false);
		}

		public static void RetrieveProducDetails() {
			if (OnRetrieveProductFinished != null) OnRetrieveProductFinished(false);
		}

		public static bool IsProductPurchased(string productId) {
			return false;
		}

		public static string getProductLocalizedPrice(string productId) {
			return string.Empty;
		}

		public static void buyProduct(string productId) {
			if (OnTransactionComplete != null) OnTransactionComplete("failed", productId, BillingUnavailable, false);
		}

		public static void Consume(string productId) {
			if (OnProductConsumed != null) OnProductConsumed(false, productId, BillingUnavailable);
		}

		public static void restorePurchases() {
			if (OnRestoreComplete != null) OnRestoreComplete(false);
		}

		// ads: none is ever available
		public static void startHeyzapAds(string publisherId, string flags) {
		}

		public static void setDisplayListenerHeyzapAds(string listener) {
		}

		public static void fetchHZInterstitialAd(string tag) {
		}

		public static void fetchHZVideoAd(string tag) {
		}

		public static void fetchHZIncentivizedAd(string tag) {
		}

		public static bool isAvailableHZIncentivizedAd(string tag) {
			return false;
		}

		public static void showHZInterstitialAd(string tag) {
			Print("interstitial ad " + tag + ": none available");
			if (InterstitialAdDisplayListenerDelegate != null) InterstitialAdDisplayListenerDelegate("failed", tag);
		}

		public static void showHZIncentivizedAd(string tag) {
			Print("video ad " + tag + ": none available");
			if (IncentivizedAdDisplayListenerDelegate != null) IncentivizedAdDisplayListenerDelegate("failed", tag);
		}

		// sign-in and leaderboard: a local player
		public static void initGameCenterManager() {
			IsPlayerConnected = true;
			Print("local player signed in");
			if (OnGameCenterAuth != null) OnGameCenterAuth(true);
		}

		public static void showLeaderboard(string leaderboardId) {
			Print("leaderboard " + leaderboardId + ": best " + BestScore(leaderboardId));
		}

		public static void reportScore(int score, string leaderboardId) {
			if (score > BestScore(leaderboardId)) {
				bestScores[leaderboardId] = score;
			}
			Print("score " + score + " reported to " + leaderboardId);
		}

		public static void loadCurrentPlayerScore(string leaderboardId) {
			if (OnScoreLoaded != null) OnScoreLoaded(true, BestScore(leaderboardId));
		}

		public static void UnlockAchievement(string achievementId) {
			Print("achievement unlocked: " + achievementId);
		}

		private static int BestScore(string leaderboardId) {
			int best;
			return bestScores.TryGetValue(leaderboardId, out best) ? best : 0;
		}

		// notifications
		public static void RequestNotificationPermissions() {
			Print("notification permissions requested");
		}

		public static void ScheduleNotification(int seconds, string text, bool sound, int badge) {
			Print("notification in " + seconds + " s: " + text);
		}

		public static void CancelAllLocalNotifications() {
			Print("notifications cancelled");
		}

		public static void ApplicationIconBadgeNumber(int number) {
			Print("badge number " + number);
		}

		// pages, mail, share, messages
		public static void openUrl(string url) {
			Print("open url: " + url);
		}

		public static void viewStoreProduct(string url) {
			Print("store page: " + url);
		}

		public static void sendMail(string subject, string address) {
			Print("mail to " + address + ": " + subject);
		}

		public static void startShareIntent(string title, string text) {
			Print("share (" + title + "): " + text);
		}

		public static void showMessage(string title, string text) {
			Print("message: " + title + " - " + text);
		}
	}
}
