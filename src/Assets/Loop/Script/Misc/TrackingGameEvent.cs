/*
 * Static event fields for analytics reports. The meaning of each string, int and bool argument is
 * set only by the code that raises and handles them.
 */
using System;
using UnityEngine;

public static class TrackingGameEvent
{
	public static Action<string, int, bool> TRACKING_CURRENCY_SPENT;

	public static Action<int, string, string> TRACKING_CURRENCY_EARNED;

	public static Action<string, string, string> TRACKING_ITEM_EARNED;

	public static Action<string, string> TRACKING_VISIT_SCREEN;

	public static Action<int> TRACKING_PROGRESSION;

	public static Action<int, string> TRACKING_TUTORIAL_INTERACTION;

	public static Action<string, int> TRACKING_ACHIEVEMENT_UNLOCKED;
}
