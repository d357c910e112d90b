// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): plain, prints what it does.
// Ads load while the device is online and fail to load while offline; results arrive on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			readonly AdRequest request = new AdRequest();

			public Builder AddTestDevice(string deviceId)
			{
				return this;
			}

			public Builder AddKeyword(string keyword)
			{
				return this;
			}

			public AdRequest Build()
			{
				return request;
			}
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
	}

	public interface IInAppPurchaseResult
	{
		void FinishPurchase();
	}

	public interface IInAppPurchaseHandler
	{
		void OnInAppPurchaseFinished(IInAppPurchaseResult result);
		bool IsValidPurchase(string sku);
		string AndroidPublicKey { get; }
	}

	/// <summary>What both kinds of ad share: a load answers after half a second, loaded while the device was online, else failed.</summary>
	public class Ad
	{
		protected bool loaded;
		protected bool destroyed;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public bool IsLoaded()
		{
			return loaded;
		}

		protected void Load(string what)
		{
			bool online = Application.internetReachability != NetworkReachability.NotReachable;
			Host.Post(() => {
				if (destroyed)
					return;
				loaded |= online;
				Console.WriteLine("[Ads] " + what + (online ? " loaded" : " failed to load: offline"));
				if (online && OnAdLoaded != null)
					OnAdLoaded(this, EventArgs.Empty);
				if (!online && OnAdFailedToLoad != null)
					OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "Network Error" });
			}, 0.5f);
		}
	}

	public class InterstitialAd : Ad
	{
		readonly string adUnitId;
		IInAppPurchaseHandler purchaseHandler;

		/// <summary>The last interstitial shown: the start's adbuy buys from the offer inside it.</summary>
		public static InterstitialAd LastShown { get; private set; }

		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			Load("interstitial (" + adUnitId + ")");
		}

		public void Show()
		{
			if (!IsLoaded())
			{
				Console.WriteLine("[Ads] interstitial not shown: not loaded");
				return;
			}
			loaded = false;
			LastShown = this;
			Console.WriteLine("[Ads] interstitial shown");
			Host.Post(() => {
				if (OnAdOpening != null)
					OnAdOpening(this, EventArgs.Empty);
				Console.WriteLine("[Ads] interstitial closed");
				if (OnAdClosed != null)
					OnAdClosed(this, EventArgs.Empty);
			});
		}

		public void Destroy()
		{
			destroyed = true;
			loaded = false;
		}

		public void SetInAppPurchaseHandler(IInAppPurchaseHandler handler)
		{
			purchaseHandler = handler;
		}

		/// <summary>The player buys sku from the offer inside the ad: the SDK asks the handler, then has it finish a valid purchase.</summary>
		public void Buy(string sku)
		{
			if (purchaseHandler.IsValidPurchase(sku))
				purchaseHandler.OnInAppPurchaseFinished(new InAppPurchaseResult(sku));
			else
				Console.WriteLine("[Ads] " + sku + " is not offered");
		}
	}

	class InAppPurchaseResult : IInAppPurchaseResult
	{
		readonly string sku;

		public InAppPurchaseResult(string sku)
		{
			this.sku = sku;
		}

		public void FinishPurchase()
		{
			Console.WriteLine("[Ads] purchase of " + sku + " finished");
		}
	}

	public class RewardBasedVideoAd : Ad
	{
		static RewardBasedVideoAd instance;

		public static RewardBasedVideoAd Instance
		{
			get
			{
				if (instance == null)
					instance = new RewardBasedVideoAd();
				return instance;
			}
		}

		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		// Never raised: nothing here leaves the application.
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		RewardBasedVideoAd()
		{
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
			Load("rewarded video (" + adUnitId + ")");
		}

		public void Show()
		{
			if (!IsLoaded())
			{
				Console.WriteLine("[Ads] rewarded video not shown: not loaded");
				return;
			}
			loaded = false;
			Console.WriteLine("[Ads] rewarded video shown");
			Host.Post(() => {
				if (OnAdOpening != null)
					OnAdOpening(this, EventArgs.Empty);
				if (OnAdStarted != null)
					OnAdStarted(this, EventArgs.Empty);
				Console.WriteLine("[Ads] rewarded video watched: reward given");
				if (OnAdRewarded != null)
					OnAdRewarded(this, new Reward());
				Console.WriteLine("[Ads] rewarded video closed");
				if (OnAdClosed != null)
					OnAdClosed(this, EventArgs.Empty);
			});
		}
	}
}
