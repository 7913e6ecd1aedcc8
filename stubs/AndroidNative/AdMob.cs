// Plain stand-in for the Android plug-in's AdMob part: no ad is fetched or shown, nothing is paid.
// The controller keeps what the game asks for and prints it.
using System;
using UnityEngine;

public enum GADBannerSize { BANNER, SMART_BANNER }
public enum GoogleGender { MALE }
public enum AndroidMonth { MARCH = 3 }
public enum GADInAppResolution { RESOLUTION_HANDLED }
public enum AndroidDialogTheme { HOLO_LIGHT }

public class GoogleMobileAdEvents { }

public static class AndroidAdMob {
	public static AndroidAdMobController Client { get { return SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance; } }
}

public class GoogleMobileAdBanner {
	static int _lastId;
	public readonly int id = ++_lastId;
	public readonly string place;
	public readonly GADBannerSize size;
	public bool visible = true;

	public GoogleMobileAdBanner(string place, GADBannerSize size) {
		this.place = place;
		this.size = size;
		Debug.Log("Banner " + id + " " + size + " shown at " + place);
	}

	public void Show() { visible = true; Debug.Log("Banner " + id + " shown"); }
	public void Hide() { visible = false; Debug.Log("Banner " + id + " hidden"); }
	public void Refresh() { Debug.Log("Banner " + id + " refreshed"); }
}

public class AndroidAdMobController {
	public string bannersUnitId, interstisialsUnitId;
	public GoogleGender gender;
	public readonly List<string> keywords = new List<string>();
	public DateTime birthday;
	public bool childDirected;
	public readonly Dictionary<int, GoogleMobileAdBanner> banners = new Dictionary<int, GoogleMobileAdBanner>();
	public bool interstitialLoaded;
	public int interstitialsShown;
	public GADInAppResolution? inAppResolution;

	public event Action OnInterstitialLoaded = delegate { };
	public event Action OnInterstitialOpened = delegate { };
	public event Action<string> OnAdInAppRequest = delegate { };

	public void Init(string bannersUnitId) { this.bannersUnitId = bannersUnitId; }
	public void SetInterstisialsUnitID(string unitId) { interstisialsUnitId = unitId; }
	public void SetGender(GoogleGender gender) { this.gender = gender; }
	public void AddKeyword(string keyword) { keywords.Add(keyword); }
	public void SetBirthday(int year, AndroidMonth month, int day) { birthday = new DateTime(year, (int)month, day); }
	public void TagForChildDirectedTreatment(bool tag) { childDirected = tag; }

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) { return Add(new GoogleMobileAdBanner(anchor.ToString(), size)); }
	public GoogleMobileAdBanner CreateAdBanner(int x, int y, GADBannerSize size) { return Add(new GoogleMobileAdBanner(x + "," + y, size)); }

	GoogleMobileAdBanner Add(GoogleMobileAdBanner banner) {
		banners[banner.id] = banner;
		return banner;
	}

	public void DestroyBanner(int id) { banners.Remove(id); }

	/// <summary>
	/// Loads and shows within the same call, so OnInterstitialLoaded and then OnInterstitialOpened
	/// fire before this returns, whereas the real plug-in fetches the ad over the network and
	/// raises its load event later.
	/// </summary>
	public void StartInterstitialAd() {
		interstitialLoaded = true;
		OnInterstitialLoaded();
		ShowInterstitialAd();
	}

	public void ShowInterstitialAd() {
		if (!interstitialLoaded) return;
		interstitialLoaded = false;
		interstitialsShown++;
		Debug.Log("Interstitial ad shown");
		OnInterstitialOpened();
	}

	/// <summary>What the ad network does when a player taps an in-app ad; only a test calls it.</summary>
	public void RequestInApp(string productId) { OnAdInAppRequest(productId); }

	public void RecordInAppResolution(GADInAppResolution resolution) { inAppResolution = resolution; }
}

namespace SA.Common.Pattern {
	public static class Singleton<T> where T : new() {
		public static T Instance { get; } = new T();
	}
}

public static class AN_PoupsProxy {
	public static void showMessage(string title, string message, AndroidDialogTheme theme) { Debug.Log("Dialog " + title + ": " + message); }
}

public static class AndroidNativeUtility {
	public static void OpenAppRatingPage(string url) { Application.OpenURL(url); }
}
