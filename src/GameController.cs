/*
 * Sets up ads and sharing for the game. On Awake it records itself as the static instance and
 * starts Heyzap, and on Start it requests an AdMob smart banner at the top of the screen. The
 * banner is hidden as soon as it loads, so it appears only when other code calls ShowBannerAd, and
 * HideBannerAd hides it again. If loading fails, the failure handler destroys the banner and
 * requests a standard-size one, which replaces the bannerView field. Share and ShowInterstitialAd
 * are static, so callers need no instance.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using Heyzap;

public class GameController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so SharedInstance returns null until an instance has woken.
	/// </summary>
	private static GameController sharedInstance;

	private const string PUBLISHER_ID = "YOUR_HEYZAP_PUBLISHER_ID";
	private BannerView bannerView;
	private int clicksCounter = 1;
	private const int ShowAdAtClick = 40;

	private const string RATE_APP_URL_IOS = "https://itunes.apple.com/app/id0000000000";
	private const string RATE_APP_URL_ANDROID = "https://play.google.com/store/apps/details?id=com.example.hearts";
	private const string RATE_APP_TEXT = "This is amazing Hearts game, i’m loving it, Lets Break some hearts, download game at: ";


	private void Awake()
	{
		sharedInstance = this;

		HeyzapAds.Start(PUBLISHER_ID, HeyzapAds.FLAG_NO_OPTIONS);
	}

	private void Start()
	{
		RequestBanner(AdSize.SmartBanner);
	}


	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (HeyzapAds.OnBackPressed())
				return;
			// Else fall through to normal Back behavior, since no DisplayOptions were showing.
		}
	}

	public static GameController SharedInstance()
	{
		return sharedInstance;
	}

	public static void ShowInterstitialAd()
	{
		HZInterstitialAd.Show();
	}




	public static void Share()
	{
		// The platform is checked at runtime, and on any other platform, such as the editor,
		// nothing is shared.
		if (Application.platform == RuntimePlatform.Android)
		{
			ShareBunch.GetInstance().ShareText(RATE_APP_TEXT+RATE_APP_URL_ANDROID);
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			ShareController.SharedController().ShowView(RATE_APP_TEXT+RATE_APP_URL_IOS);
		}
	}


	public void ShowBannerAd()
	{
		bannerView.Show();
	}

	public void HideBannerAd()
	{
		bannerView.Hide();
	}




	void OnDestroy()
	{
		bannerView.Destroy();
	}

	#region Banner callback handlers

	private void RequestBanner(AdSize adSize)
	{
		string adUnitId = "YOUR_ADMOB_BANNER_AD_UNIT_ID";

		// Each call builds a new view and overwrites bannerView, and the handlers below are
		// attached to that new view.
		bannerView = new BannerView(adUnitId, adSize, AdPosition.Top);

		bannerView.AdLoaded += HandleAdLoaded;
		bannerView.AdFailedToLoad += HandleAdFailedToLoad;
		bannerView.AdOpened += HandleAdOpened;
		bannerView.AdClosing += HandleAdClosing;
		bannerView.AdClosed += HandleAdClosed;
		bannerView.AdLeftApplication += HandleAdLeftApplication;

		// Load a banner ad.
		bannerView.LoadAd(createAdRequest());
	}

	AdRequest createAdRequest()
	{
		return new AdRequest.Builder().Build();
	}

	public void HandleAdLoaded(object sender, System.EventArgs args)
	{
		MonoBehaviour.print("HandleAdLoaded event received.");
		// Hiding on load keeps the banner off screen until ShowBannerAd is called.
		bannerView.Hide();
	}

	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		if (bannerView != null)
		{
			bannerView.Destroy();
		}
		// Retries with the fixed Banner size, and the new view registers this same handler, so
		// each further failure requests another banner.
		RequestBanner(AdSize.Banner);

		MonoBehaviour.print(
			"HandleFailedToReceiveAd event received with message: " + args.Message);
	}

	public void HandleAdOpened(object sender, System.EventArgs args)
	{
		MonoBehaviour.print("HandleAdOpened event received");
	}

	void HandleAdClosing(object sender, System.EventArgs args)
	{
		MonoBehaviour.print("HandleAdClosing event received");
	}

	public void HandleAdClosed(object sender, System.EventArgs args)
	{
		MonoBehaviour.print("HandleAdClosed event received");
	}

	public void HandleAdLeftApplication(object sender, System.EventArgs args)
	{
		MonoBehaviour.print("HandleAdLeftApplication event received");
	}
	#endregion
}
