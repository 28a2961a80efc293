// Stand-in for the rating plug-in: opens the store's rating page when the machine is online.
using System;
using UnityEngine;

public class UniRate : MonoBehaviour {
	public static UniRate Instance;

	public float daysUntilPrompt = 3f;
	public string rateUrl = "https://store.example/rate";

	void Awake() {
		Instance = this;
	}

	public void RateIfNetworkAvailable() {
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			Application.OpenURL(rateUrl);
		} else {
			Console.WriteLine("[rate] no network: the rating page cannot be opened");
		}
	}
}
