using CompleteProject;
using UnityEngine;

/// <summary>
/// The shop (Shop and Earn tabs), the store's Purchaser, FaceBookAPI, the free-coins panel, the
/// local notification, analytics and the win panel's share button.
/// </summary>
public static partial class Scene
{
	static partial void Shop()
	{
		ShopScript shop = ShopHUD.Add<ShopScript>();
		shop.Menu_HUD = MainMenu;
		shop.Level_HUD = LevelMenu;
		shop.GamePlay_HUD = GamePlayHUD;
		shop.scrMgr = Score;
		shop.coinLabelLevelHUD = Levels.coinLabel;
		Build.Label(ShopHUD, "Title", "Shop");
		shop.coinLabel = Build.Label(ShopHUD, "Coins");
		// Each tab's button shows while the other tab is open.
		shop.shopBtnImage = Build.Button(ShopHUD, "ShopTab", ShopHUD, "Shop_Btn_Click", false);
		shop.earnBtnImage = Build.Button(ShopHUD, "EarnTab", ShopHUD, "Earn_Btn_Click");
		GameObject packsTab = shop.ShopTab = Build.Obj("Packs", ShopHUD);
		string[] packs = { "A", "B", "C", "D", "E" };
		int[] coins = { Purchaser.CoinPack_A, Purchaser.CoinPack_B, Purchaser.CoinPack_C, Purchaser.CoinPack_D, Purchaser.CoinPack_E };
		for (int i = 0; i < packs.Length; i++)
			Build.Button(packsTab, "Pack" + coins[i], ShopHUD, "OnPurchaseProduct_" + packs[i]);
		GameObject earn = shop.EarnTab = Build.Obj("Earn", ShopHUD, false);
		Build.Button(earn, "Invite", ShopHUD, "OnFbLogin");
		Build.Label(earn, "InviteReward", "Invite friends +100");
		Build.Button(earn, "Like", ShopHUD, "LikefacebookPage");
		shop.likeLabel = Build.Label(earn, "LikeLabel", "Like us +1000");
		shop.reviewRow = Build.Obj("ReviewRow", earn);
		Build.Button(shop.reviewRow, "Review", ShopHUD, "GooglePlayReview");
		Build.Label(shop.reviewRow, "ReviewReward", "Review +200");
		Build.Button(ShopHUD, "Back", ShopHUD, "BackButton");

		// The store, Facebook and analytics keep themselves across reloads (DontDestroyOnLoad in
		// their Start): placed once, as the first scene loaded would hold them.
		if (Purchaser.pInstance == null) Build.Obj("Purchaser").Add<Purchaser>().scrMgr = Score;
		if (FaceBookAPI.fbmanager == null) Build.Obj("FaceBookAPI").Add<FaceBookAPI>();
		if (Analytics.pInstance == null)
		{
			GameObject analytics = Build.Obj("Analytics");
			analytics.Add<GoogleAnalyticsV4>().bundleVersion = "1.0";
			analytics.Add<Analytics>();
		}

		LocalNotify notify = Build.Obj("LocalNotify").Add<LocalNotify>();
		notify.time = 24 * 60 * 60;
		notify.title = "Your bike is waiting";
		notify.subTitle = "Come back and beat your best lap";
		notify.tickerText = "Time to race!";
		notify.extraInfo = "daily";
		notify.request = 1;

		FreeCoinsHUD.Add<LevelLockedPanelScript>().SelectedWindow = "GetFreeCoins";
		Build.Label(FreeCoinsHUD, "Title", "Free Coins");
		Build.Label(FreeCoinsHUD, "Offer", "Watch a video to get " + Bike.rewardCoins + " coins");
		Build.Button(FreeCoinsHUD, "Watch", UIRoot, "Get_Free_Coins");
		Build.Button(FreeCoinsHUD, "Close", UIRoot, "Close_Freecoins");

		Build.Button(WinHUD, "Share", GameOver, "OnFacebookShare");
	}
}
