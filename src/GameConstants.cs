/// <summary>
/// Holds shared constants: store product ids for five coin packs paired with their coin amounts,
/// and reward amounts for Facebook invites, likes and a review. It also holds store and feed text
/// and links, and a score server address read from an environment variable with a built-in
/// fallback.
/// </summary>
public static class GameConstants
{
   //IAP CoinPack Purchase Constants----------------------------
	public const string IAP_PACKOFCOINS_A = "tinycoinspack";
	public const string IAP_PACKOFCOINS_B = "smallcoinspack";
	public const string IAP_PACKOFCOINS_C = "normalcoinspack";
	public const string IAP_PACKOFCOINS_D = "largecoinspack";
	public const string IAP_PACKOFCOINS_E = "extralargepack";
	public const int CoinPack_A = 1000;
	public const int CoinPack_B = 6000;
	public const int CoinPack_C = 8000;
	public const int CoinPack_D = 10000;
	public const int CoinPack_E = 12000;


	//Facebook-------------------------------------
	public const int inviteReward_FB					= 100;
	public const int likeReward_FB						= 1000;

	public const int googlePlayReviw					= 200;

	/// <summary>
	/// This is a property, not a const, so the environment variable is read on every access, and
	/// the fallback is used when it is unset.
	/// </summary>
	public static string serverAddress { get { return System.Environment.GetEnvironmentVariable("SCORE_SERVER_ADDRESS") ?? "http://203.0.113.10:3000/"; } }

	public const string More_APP_Link					= "market://search?q=pub:ZenroNex";
	
	public const string Rate_APP_Link					= "market://details?id=com.zenronex.hillclimbing";

	public const string FB_Like_Link					= "https://www.facebook.com/Hill-Climbing-Bike-Race-1568939470089782/";

	public const string FB_SHARE_TEXT					= "Hill Climber Bike Race";

	public const string devicetype						= "Android";
	
	public const string FeedToId						= "";

	public const string FeedLink						= "https://play.google.com/store/apps/details?id=com.zenronex.hillclimbing";
	
	public const string FeedLinkName					= "Hill Climbing Bike Race";

	public const string FeedLinkCaption					= "Hill Climbing Bike Race is a finite bike racing game ";

	public const string FeedLinkDescription				= "Climbing on the hills with bike is more thrilling and interesting ";

	public const string FeedPicture						= "http://www.zenronex.example/iphone/products/hillclimber.png";

	public const string FeedMediaSource					= "";
	public const string FeedActionName					= "";
	public const string FeedActionLink					= "";
	public const string FeedReference					= "";
	public const bool   IncludeFeedProperties			= false;
}
