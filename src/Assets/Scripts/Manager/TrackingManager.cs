/*
 * Subscribes tracking handlers to game and tracking events on Awake, then runs launch-time checks
 * and reports on Start. While a run is in progress, pausing the app stores the run's end time and
 * saves the tracking data. Each frame, while online and the connection status still has its
 * default value, a connection failure is registered.
 */
using UnityEngine;
using GartaNix;
using LoopApp = GartaNix.Singleton<GartaNix.LoopWrapper>;

public class TrackingManager : MonoBehaviour
{
	private void Awake ()
	{
		// Handlers run in subscription order, so a new game resets the data before play tracking
		// starts.
		GameEvent.NEW_GAME_BEGIN += Singleton<TrackingData>.Instance.ResetData;
		GameEvent.NEW_GAME_BEGIN += Singleton<TrackingData>.Instance.StartPlaying;
		GameEvent.GAME_OVER += Singleton<TrackingData>.Instance.StopPlaying;
		TrackingGameEvent.TRACKING_CURRENCY_SPENT += CurrencySpentTracking.Track;
		TrackingGameEvent.TRACKING_CURRENCY_EARNED += ItemCurrencyIncomeTracking.TrackCurrencyEarned;
		TrackingGameEvent.TRACKING_ITEM_EARNED += ItemCurrencyIncomeTracking.TrackItemEarned;
		TrackingGameEvent.TRACKING_VISIT_SCREEN += VisitScreenTracking.TrackVisitScreen;
		TrackingGameEvent.TRACKING_PROGRESSION += ProgressionTracking.Track;
		TrackingGameEvent.TRACKING_TUTORIAL_INTERACTION += TutorialInteractionTracking.Track;
	}

	private void Start ()
	{
		SingleMissionPlayedTracking.CheckInterrupt ();
		TutorialInteractionTracking.CheckInterrupt ();
		LoadingTimesTracking.EndTimer ();
		LoadingTimesTracking.TrackLaunch ();
		InventoryStatusTracking.Track ();
	}

	private void OnApplicationPause (bool isPaused)
	{
		if (isPaused) {
			if (Singleton<TrackingData>.Instance.isPlaying) {
				// Time.time is seconds since launch.
				Singleton<TrackingData>.Instance.timeEndRun = Time.time;
				Singleton<TrackingData>.Instance.Save ();
			}
		}
	}

	private void Update ()
	{
		if (LoopApp.Instance.IsOnline && ConnectToFedTracking.status == default(ConnectToFedTracking.ConnectToFedStatus))
			ConnectToFedTracking.RegisterFailure ();
	}
}
