// Stand-ins for the AdMob (GoogleMobileAds.Api) and Heyzap Unity SDKs: plain, no network. Each
// call a user would see, or that would leave the phone, writes one `ad:` line. Not the SDKs.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize("SmartBanner"), Banner = new AdSize("Banner");
		readonly string name;

		AdSize(string name) { this.name = name; }
		public override string ToString() { return name; }
	}

	public enum AdPosition { Top }

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class BannerView
	{
		/// <summary>A test sets this so that the next load fails with it.</summary>
		public static string nextLoadError;

		readonly AdSize size;

		public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { size = adSize; }

		/// <summary>Nothing is fetched, so the banner is reported loaded unless a test asked for a failure.</summary>
		public void LoadAd(AdRequest request)
		{
			string error = nextLoadError;
			nextLoadError = null;
			Console.WriteLine("ad: banner " + size + (error == null ? " loaded" : " failed to load: " + error));
			if (error == null)
			{
				if (AdLoaded != null) AdLoaded(this, EventArgs.Empty);
			}
			else if (AdFailedToLoad != null) AdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = error });
		}

		public void Show() { Console.WriteLine("ad: banner shown"); }
		public void Hide() { Console.WriteLine("ad: banner hidden"); }
		public void Destroy() { Console.WriteLine("ad: banner destroyed"); }
	}
}

namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;

		public static void Start(string publisherId, int options) { Console.WriteLine("ad: heyzap started"); }

		/// <summary>No view of its own is ever up, so the Back key is never used here.</summary>
		public static bool OnBackPressed()
		{
			Console.WriteLine("ad: back key offered to heyzap, no ad view open");
			return false;
		}
	}

	public static class HZInterstitialAd
	{
		public static void Show() { Console.WriteLine("ad: interstitial shown"); }
	}
}
