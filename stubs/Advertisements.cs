// Stand-in for Unity Ads (UnityEngine.Advertisements): only the ShowResult the game switches on.
namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}
}
