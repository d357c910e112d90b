// Stand-in for the Facebook SDK (Facebook.Unity): plain, prints what it does and calls back on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string RawResult { get; }
		bool Cancelled { get; }
		string Error { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public class AccessToken
	{
		public string TokenString { get; set; }
	}

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	public interface IAppInviteResult : IResult
	{
	}

	class Result : ILoginResult, IShareResult, IAppInviteResult
	{
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
		public string Error { get; set; }
		public string PostId { get; set; }
		public AccessToken AccessToken { get; set; }
	}

	public static class FB
	{
		static int postCounter;

		public static bool IsLoggedIn { get; private set; }

		/// <summary>
		/// Shows no login dialog: through Host.Post it always logs in, never cancelled and with no
		/// error, and the token is a new random string, unlike the SDK, which asks the user.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Console.WriteLine("[Facebook] logging in with read permissions: " + string.Join(", ", permissions));
			Host.Post(() => {
				IsLoggedIn = true;
				Console.WriteLine("[Facebook] logged in");
				if (callback != null)
					callback(new Result { RawResult = "{\"logged_in\":true}", AccessToken = new AccessToken { TokenString = Guid.NewGuid().ToString("N") } });
			});
		}

		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription,
			Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
		{
			Result result = new Result();
			if (!IsLoggedIn)
			{
				result.Error = "not logged in";
				result.RawResult = "{\"error\":\"not logged in\"}";
				Console.WriteLine("[Facebook] feed share refused: not logged in");
			}
			else
			{
				postCounter++;
				result.PostId = DateTime.Now.Ticks + "_" + postCounter;
				result.RawResult = "{\"post_id\":\"" + result.PostId + "\"}";
				Console.WriteLine("[Facebook] shared \"" + linkName + "\" (" + link + ") as post " + result.PostId);
			}
			Host.Post(() => {
				if (callback != null)
					callback(result);
			});
		}

		public static class Mobile
		{
			/// <summary>
			/// Opens no invite dialog; the callback always reports success with no error.
			/// </summary>
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
			{
				Console.WriteLine("[Facebook] app invite sent: " + appLinkUrl);
				Host.Post(() => {
					if (callback != null)
						callback(new Result { RawResult = "{\"app_link_url\":\"" + appLinkUrl + "\"}" });
				});
			}
		}
	}
}
