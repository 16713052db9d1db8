// Stand-in for the Unity Ads plugin (no network on this machine): there is no ad content, so every
// ad shown reports Skipped.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished,
	}

	public class ShowOptions
	{
		/// <summary>Called once with how the ad ended.</summary>
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static bool mInitialized;

		/// <summary>
		/// Set once Initialize was given a game id.
		/// </summary>
		public static bool isInitialized { get { return mInitialized; } }

		public static void Initialize (string appId, bool testMode = false)
		{
			if (string.IsNullOrEmpty(appId))
			{
				Debug.LogError("Advertisement.Initialize: no game id");
				return;
			}
			mInitialized = true;
		}

		/// <summary>
		/// Any zone is ready once the service is initialized.
		/// </summary>
		public static bool IsReady (string zoneId = null)
		{
			return mInitialized;
		}

		/// <summary>
		/// Shows the zone's ad: Failed when not ready, otherwise Skipped since no ad content exists.
		/// </summary>
		public static void Show (string zoneId = null, ShowOptions options = null)
		{
			ShowResult result = IsReady(zoneId) ? ShowResult.Skipped : ShowResult.Failed;
			if (options != null && options.resultCallback != null) options.resultCallback(result);
		}
	}
}
