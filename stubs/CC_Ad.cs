// Stand-in for the ad service: logs where an interstitial ad would show.
using UnityEngine;

public class CC_Ad {
	public static CC_Ad Current { get; } = new CC_Ad();

	public void ShowInterstitial() {
		Debug.Log("CC_Ad: interstitial");
	}
}
