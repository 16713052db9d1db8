using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace coroner {

	/// <summary>
	/// Shows the full-screen ads and reports how each one went. LOADED is raised when an ad starts
	/// showing, then one of FINISHED, SKIPED or FAILED with the ads service's result. An ad that
	/// isn't ready reports FAILED only.
	/// </summary>
	public class AdsController : MonoBehaviour {

		public string gameId = "";
		public bool testMode = false;
		/// <summary>Zone that serves a video or a picture ad.</summary>
		public string videoPictureZone = "defaultVideoAndPictureZone";
		/// <summary>Zone that serves picture ads only.</summary>
		public string pictureZone = "pictureZone";

		public event Action<ShowResult> OnShowResultLOADED;
		public event Action<ShowResult> OnShowResultFINISHED;
		public event Action<ShowResult> OnShowResultSKIPED;
		public event Action<ShowResult> OnShowResultFAILED;

		void Start () {
			InitAds();
		}

		/// <summary>
		/// Shows the default ad: a video or picture one when value is true, a picture one otherwise.
		/// </summary>
		public void LoadDefaultVideoPictureAds (bool value) {
			InitAds();
			string zone = value ? videoPictureZone : pictureZone;

			if (!Advertisement.IsReady(zone)) {
				Debug.Log("AdsController: ad not ready in zone " + zone);
				HandleShowResult(ShowResult.Failed);
				return;
			}

			// The ad has loaded and is about to cover the game.
			if (OnShowResultLOADED != null)
				OnShowResultLOADED(ShowResult.Finished);

			ShowOptions options = new ShowOptions();
			options.resultCallback = HandleShowResult;
			Advertisement.Show(zone, options);
		}

		void InitAds () {
			if (!Advertisement.isInitialized && !string.IsNullOrEmpty(gameId))
				Advertisement.Initialize(gameId, testMode);
		}

		void HandleShowResult (ShowResult result) {
			Debug.Log("AdsController: ad result " + result);
			switch (result) {
				case ShowResult.Finished:
				if (OnShowResultFINISHED != null) OnShowResultFINISHED(result);
				break;
				case ShowResult.Skipped:
				if (OnShowResultSKIPED != null) OnShowResultSKIPED(result);
				break;
				default:
				if (OnShowResultFAILED != null) OnShowResultFAILED(result);
				break;
			}
		}
	}
}
