// Stand-in for the scores service client (VMSocialApiManager, VMSocialApiUtils, HttpVMSocialApiImplementation):
// plain, keeps the posted scores in memory and answers ranking requests from them on a later frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class VMSocialApiUtils
{
	public enum ScoreType { Weekly, Monthly, Latest }

	public enum ScoreFilter { Friends, Country, Global }

	public enum ScoreBoard { BestTime, BestScore }

	public enum LoginType { Device, Facebook }

	public class ScoreData
	{
		public string Id;
		public string Name;
		public long Score;
		public int Rank;
		public string Country;
		public LoginType LoginType;
		public string LoginTypeId;
	}

	public class UserLoginData
	{
		public string Id;
		public string Name;
		public string Country;
		public LoginType LoginType;
		// The Facebook token given at login (the only Facebook identity known here).
		public string LoginTypeId;
		public bool IsFacebookLoggedIn;
	}
}

public static class HttpVMSocialApiImplementation
{
	public const string ALL_COUNTRIES = "ALL";
	// Stands for the country of the asking device.
	public const string GEOIP_COUNTRY = "GEOIP";
}

public class VMSocialApiManager : MonoBehaviour
{
	class StoredScore
	{
		public VMSocialApiUtils.UserLoginData User;
		public string Level;
		public long TimeMillis;
		public long Score;
		public DateTime When;
	}

	const float AnswerSeconds = 0.5f;

	static readonly List<StoredScore> scores = new List<StoredScore>();
	static VMSocialApiUtils.UserLoginData deviceUser;

	public static VMSocialApiManager Instance;

	int requestNumber;

	public event Action<Dictionary<string, int>> OnRankingsAvailable;

	public List<VMSocialApiUtils.ScoreData> LastRequestedScores { get; private set; }

	// This device's user; the name is the one saved under "name".
	public VMSocialApiUtils.UserLoginData UserLoginData
	{
		get
		{
			if (deviceUser == null)
			{
				deviceUser = new VMSocialApiUtils.UserLoginData {
					Id = SystemInfo.deviceUniqueIdentifier,
					Country = DeviceCountry(),
					LoginType = VMSocialApiUtils.LoginType.Device
				};
			}
			deviceUser.Name = PlayerPrefs.GetString("name");
			return deviceUser;
		}
	}

	void Awake()
	{
		Instance = this;
	}

	// The region of this machine's culture; "--" when it has none (the invariant culture).
	static string DeviceCountry()
	{
		string region = RegionInfo.CurrentRegion.TwoLetterISORegionName;
		return region == "IV" ? "--" : region;
	}

	// The date argument is not used: a score counts from the time it arrives.
	public void PostScore(string level, long timeMillis, long score, string date, string country)
	{
		VMSocialApiUtils.UserLoginData user = UserLoginData;
		if (country != HttpVMSocialApiImplementation.GEOIP_COUNTRY && country != HttpVMSocialApiImplementation.ALL_COUNTRIES)
			user.Country = country;
		scores.Add(new StoredScore { User = user, Level = level, TimeMillis = timeMillis, Score = score, When = DateTime.Now });
		Console.WriteLine("[Scores] posted level " + level + ": " + timeMillis + " ms, score " + score + " by " + user.Name + " (" + user.Country + ")");
	}

	// The first argument and userId are not used: every matching user's best is returned.
	public void GetScoresForRankingPage(bool includeUser, bool friendsOnly, VMSocialApiUtils.ScoreType type,
		VMSocialApiUtils.ScoreBoard board, long userId, string level, string countriesCode)
	{
		DateTime since = DateTime.MinValue;
		if (type == VMSocialApiUtils.ScoreType.Weekly)
			since = DateTime.Now.AddDays(-7);
		else if (type == VMSocialApiUtils.ScoreType.Monthly)
			since = DateTime.Now.AddDays(-30);

		string country = null;
		if (countriesCode == HttpVMSocialApiImplementation.GEOIP_COUNTRY)
			country = UserLoginData.Country;
		else if (countriesCode != HttpVMSocialApiImplementation.ALL_COUNTRIES)
			country = countriesCode;

		bool byTime = board == VMSocialApiUtils.ScoreBoard.BestTime;
		List<VMSocialApiUtils.ScoreData> answer = new List<VMSocialApiUtils.ScoreData>();
		foreach (var perUser in scores
			.Where(s => s.Level == level && s.When >= since)
			.Where(s => !friendsOnly || s.User.IsFacebookLoggedIn)
			.Where(s => country == null || s.User.Country == country)
			.GroupBy(s => s.User.Id))
		{
			VMSocialApiUtils.UserLoginData user = perUser.Last().User;
			answer.Add(new VMSocialApiUtils.ScoreData {
				Id = user.Id,
				Name = user.Name,
				Score = byTime ? perUser.Min(s => s.TimeMillis) : perUser.Max(s => s.Score),
				Country = user.Country,
				LoginType = user.LoginType,
				LoginTypeId = user.LoginTypeId
			});
		}
		answer = byTime ? answer.OrderBy(s => s.Score).ToList() : answer.OrderByDescending(s => s.Score).ToList();
		for (int i = 0; i < answer.Count; i++)
			answer[i].Rank = i + 1;

		int request = ++requestNumber;
		Console.WriteLine("[Scores] ranking asked: level " + level + ", " + type + ", " + board
			+ (friendsOnly ? ", friends" : "") + ", countries " + countriesCode);
		Host.Post(() => {
			if (request != requestNumber)
				return;
			LastRequestedScores = answer;
			Console.WriteLine("[Scores] ranking answered: " + answer.Count + " scores");
			if (OnRankingsAvailable != null)
				OnRankingsAvailable(new Dictionary<string, int> { { level, answer.Count } });
		}, AnswerSeconds);
	}

	public void StopAnyRequest()
	{
		requestNumber++;
	}

	public void LoginWithFacebook(string token, Action<bool> callback)
	{
		VMSocialApiUtils.UserLoginData user = UserLoginData;
		Console.WriteLine("[Scores] logging in with Facebook");
		Host.Post(() => {
			user.IsFacebookLoggedIn = true;
			user.LoginType = VMSocialApiUtils.LoginType.Facebook;
			user.LoginTypeId = token;
			Console.WriteLine("[Scores] logged in with Facebook");
			if (callback != null)
				callback(true);
		}, AnswerSeconds);
	}
}
