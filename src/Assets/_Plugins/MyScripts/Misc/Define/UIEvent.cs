/*
 * Static event fields for HUD values, popups, screens and loading overlays. Handlers added with +=
 * receive the arguments unchanged and run in the order they subscribed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UIEvent
{
	public static Action<int> UI_SCORE_CHANGE;
	public static Action UI_HIGH_SCORE_CHANGE;

	public static Action<int> UI_DOUBLE_SCORE_OF_CURRENT_STAGE;

	public static Action<int> UI_LEVEL_COIN_CHANGE;
	public static Action<int> UI_TOTAL_COIN_CHANGE;

	public static Action<float> UI_PASS_PROGRESS_CHANGE;

	public static Action<float> UI_SUPER_PROGRESS_CHANGE;

	/// <summary>
	/// Each attached handler gets the same text and both callbacks, so with two handlers subscribed
	/// the callbacks can be run twice. The handler decides which callback matches which answer.
	/// </summary>
	public static Action<string, Action, Action> UI_SHOW_QUESTION_POPUP;

	public static Action<string, Action> UI_SHOW_OK_POPUP;

	public static Action<int, Action> UI_SHOW_REWARD_POPUP;

	public static Action<int, List<DailyReward.DailyItem>, Action> UI_SHOW_DAILY_REWARD_SCREEN;

	public static Action<int, Action> UI_SHOW_CUP_REWARD_POPUP;
	public static Action<int, Action> UI_SHOW_WELCOME_POPUP;

	public static Action<string, Action, Action> UI_SHOW_ADS_CONFIRM;

	public static Action<string, Action, Action> UI_SHOW_RATE_GAME;

	public static Action UI_SHOW_TRANSITION_SCREEN;
	public static Action UI_BACK_TO_HOME;

	public static Action<bool> UI_SHOW_LOADING;

	public static Action UI_SHOW_REVIVE;

	public static Action UI_FLYING_COINS;

	public static Action<bool> UI_DISABLE_AP_UI;
}
