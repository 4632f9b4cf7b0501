/*
 * Reports analytics events through the LoopApp singleton and drives its periodic update from
 * Unity. LoopAppUnity starts the loop in Boot, ticks it from Update at a fixed interval, and
 * forwards quit and pause callbacks. TutorialInteractionTracking sends tutorial started, completed
 * and interrupted events, and keeps the last action and progress in the TrackingData singleton so
 * that an unfinished tutorial can be reported later. VisitScreenTracking sends screen-transition
 * events, either from inspector-set enum fields or from strings mapped onto the screen enum.
 */
using System;
using UnityEngine;
using GartaNix;
using LoopApp = GartaNix.Singleton<GartaNix.LoopWrapper>;

namespace GartaNix
{
	internal class LoopAppUnity : MonoSingleton<LoopAppUnity>
	{
		public float UpdateInterval {
			get;
			set;
		}

		float mUpdateTimer;

		public void Boot (float updateInterval = 0.05f)
		{

			LoopApp.Instance.Start ();

			UpdateInterval = updateInterval;
			// A zero timer makes the first Update tick immediately.
			mUpdateTimer = 0;
            LoopApp.Instance.AskForNotificationPermission ();
            ConnectToFedTracking.RegisterSuccess ();
		}

		void Update ()
		{
            // Unscaled time keeps ticks running while Time.timeScale is 0. At 60 fps with a 0.05 s
            // interval, a tick fires about every third frame.
            mUpdateTimer -= Time.unscaledDeltaTime;
			if (mUpdateTimer <= 0) {
				// The nominal interval is passed rather than the real elapsed time. The timer is
				// then reset, not carried over, so any overshoot is dropped.
				LoopApp.Instance.Update (UpdateInterval);
				mUpdateTimer = UpdateInterval;
			}
		}

		void OnApplicationQuit ()
		{
			LoopApp.Instance.OnApplicationQuit ();
		}

		void OnApplicationPause (bool pause)
		{
			LoopApp.Instance.OnApplicationPause (pause);
		}
	}
}

public class TutorialInteractionTracking
{
	public static void CheckInterrupt ()
	{
		// Action 0 (started) with stored progress means no completion was recorded, so the
		// tutorial counts as interrupted.
		if (Singleton<TrackingData>.Instance.tutorial_action == 0) {
			if (!String.IsNullOrEmpty (Singleton<TrackingData>.Instance.tutorial_progress)) {
				TrackInterrupted ();
			}
		}
	}

	public static void Track (int tutorial_action, string tutorial_progress)
	{
		var loop_event = LoopApp.Instance.CreateTrackingEvent ((int)TrackingEvents.TRACKING_EVENTS.TRACKING_EVENTS_TUTORIAL_INTERACTION);

		if (tutorial_action == 0) {
			loop_event.AddParameter ("tutorial_action", (int)TrackingEvents.TRACKING_TUTORIAL_ACTION.TRACKING_TUTORIAL_ACTION_TUTORIAL_STARTED);
		} else {
			loop_event.AddParameter ("tutorial_action", (int)TrackingEvents.TRACKING_TUTORIAL_ACTION.TRACKING_TUTORIAL_ACTION_TUTORIAL_COMPLETED);
		}
		TrackingEvents.TRACKING_TUTORIAL_PROGRESS progress = 0;
		// A parsed value of 0 is treated as no match, and the raw string is sent instead.
		progress = TrackingUtils.ParseEnum<TrackingEvents.TRACKING_TUTORIAL_PROGRESS> (progress, "TRACKING_TUTORIAL_PROGRESS_", tutorial_progress);
		if (progress != 0) {
			loop_event.AddParameter ("tutorial_progress", (int)progress);
		} else {
			loop_event.AddParameter ("tutorial_progress", tutorial_progress);
		}
		loop_event.Send ();

		// These values are not saved here; they persist only once Save runs, as in
		// TrackInterrupted.
		Singleton<TrackingData>.Instance.tutorial_action = tutorial_action;
		Singleton<TrackingData>.Instance.tutorial_progress = tutorial_progress;
	}

	public static void TrackInterrupted ()
	{
		var loop_event = LoopApp.Instance.CreateTrackingEvent ((int)TrackingEvents.TRACKING_EVENTS.TRACKING_EVENTS_TUTORIAL_INTERACTION);

		loop_event.AddParameter ("tutorial_action", (int)TrackingEvents.TRACKING_TUTORIAL_ACTION.TRACKING_TUTORIAL_ACTION_TUTORIAL_INTERRUPTED);
		TrackingEvents.TRACKING_TUTORIAL_PROGRESS progress = 0;
		progress = TrackingUtils.ParseEnum<TrackingEvents.TRACKING_TUTORIAL_PROGRESS> (progress, "TRACKING_TUTORIAL_PROGRESS_", Singleton<TrackingData>.Instance.tutorial_progress);
		if (progress != 0) {
			loop_event.AddParameter ("tutorial_progress", (int)progress);
		} else {
			loop_event.AddParameter ("tutorial_progress", Singleton<TrackingData>.Instance.tutorial_progress);
		}
		loop_event.Send ();

		// Setting the action to -1 makes CheckInterrupt skip later calls, so each interruption is
		// reported once.
		Singleton<TrackingData>.Instance.tutorial_action = -1;
		Singleton<TrackingData>.Instance.tutorial_progress = String.Empty;
		Singleton<TrackingData>.Instance.Save ();
	}
}

public class VisitScreenTracking : MonoBehaviour
{
	[SerializeField]
	TrackingEvents.TRACKING_SCREEN
	screen_from;

	[SerializeField]
	TrackingEvents.TRACKING_SCREEN
	screen_to;

	public void Track ()
	{
		var loop_event = LoopApp.Instance.CreateTrackingEvent ((int)TrackingEvents.TRACKING_EVENTS.TRACKING_EVENTS_VISIT_SCREEN);
		loop_event.AddParameter ("screen_from", (int)screen_from);
		loop_event.AddParameter ("screen_to", (int)screen_to);
		loop_event.Send ();
	}

	public static void TrackVisitScreen (string screenFrom, string screenTo)
	{
		var loop_event = LoopApp.Instance.CreateTrackingEvent ((int)TrackingEvents.TRACKING_EVENTS.TRACKING_EVENTS_VISIT_SCREEN);
		TrackingEvents.TRACKING_SCREEN screen = 0;
		screen = TrackingUtils.ParseEnum<TrackingEvents.TRACKING_SCREEN> (screen, "TRACKING_SCREEN_", screenFrom);
		if (screen != 0) {
			loop_event.AddParameter ("screen_from", (int)screen);
		} else {
			loop_event.AddParameter ("screen_from", screenFrom);
		}

		// Resetting means screenTo's parse starts from 0 rather than from screenFrom's result.
		screen = 0;
		screen = TrackingUtils.ParseEnum<TrackingEvents.TRACKING_SCREEN> (screen, "TRACKING_SCREEN_", screenTo);
		if (screen != 0) {
			loop_event.AddParameter ("screen_to", (int)screen);
		} else {
			loop_event.AddParameter ("screen_to", screenTo);
		}
		loop_event.Send ();
	}
}
