/*
 * A static hub of event fields through which gameplay, input, stage, currency and UI code notify
 * each other without holding references. A raiser invokes a field, and every handler added with +=
 * runs in the order it subscribed. Each field is null until something subscribes. Because the
 * fields are static, a handler stays attached across scenes until it is removed with -=.
 */
using System;

/// <summary>
/// This has the same signature as Action but is a separate delegate type, so an Invokable and an
/// Action can't be assigned to each other without wrapping.
/// </summary>
public delegate void Invokable();

public static class GameEvent
{
	public static Action STAGE_DATA_LOADED;

	// Input 
	public static Action INPUT_PASS;
	public static Action INPUT_SHOOT;
    public static Action INPUT_SHOOT_PART2;
    public static Action SHOOTING_TUTORIAL;

	public static Action PASS_BEGIN;
	public static Action PASS_FINISH;

	public static Action SHOOT_BEGIN;
	public static Action SHOOT_FINISH;

	public static Action GK_START_JUMP;

	public static Action ENTER_PENALTY_AREA;

	public static Action ITEM_COLLECTED;

	/// <summary>
	/// The int goes unchanged to each handler, and if one handler throws, the handlers added after
	/// it are skipped for that call.
	/// </summary>
	public static Action<int> GAIN_COMBO;

	public static Action<int> GAIN_COIN;

	public static Action PASS_PHASE_START;
	public static Action PASS_PHASE_COMPLETE;
	public static Action PASS_PHASE_FAILED;

	public static Action SHOOT_PHASE_START;
	public static Action SHOOT_PHASE_COMPLETE;
	public static Action SHOOT_SUCCESS;
	public static Action SHOOT_UNSUCCESS;
	public static Action SHOOT_PHASE_FAILED;

	public static Action SUPER_MODE_ENABLED;
	public static Action SUPER_MODE_DISABLED;

	public static Action GAME_RESET;
	public static Action GAME_REVIVE;
	public static Action GAME_OVER;

	public static Action<bool> GAME_PAUSE;

	public static Action NEW_GAME_BEGIN;

	public static Action<StageData> STAGE_CHANGE;
	public static Action BEGIN_STAGE;
	public static Action END_STAGE;

	public static Action<LoopData> BEGIN_LOOP;
	public static Action END_LOOP;

	public static Action SCREENSHOT_WHEN_CELEBRATATION;

    public static Action SHOOTING_BALL_HIT_COLLIDER;
    public static Action SHOOTING_OUTSIDE_GOAl;
    public static Action USE_SLOW_MOTION;
    public static Action SLOW_MOTION_START;
    public static Action TIMELINE_DIRECTOR_STOP;

    public static Action<float> NEED_CAMERA_SHAKE;

	public static Action SHOW_REVIVE_ADS;

	public static Action<bool> SHOW_MM_BANNER;

    public static Action UNLOCK_KIT;
    public static Action UNLOCK_CHAR;
    public static Action UNLOCK_CELEB;

    //currency
	public static Action<int> EARN_LEVEL_COIN;
    public static Action<int> EARN_TOTAL_COIN;

	public static Action USE_CELEBRATION_CAMERA;
	public static Action<Enemy> DODGE_ENEMY;

	public static Action END_NEW_VERSION_POPUP;
	public static Action PLAY_TIME_UPDATE;
	public static Action<MissionRow> MISSION_COMPLETE;
	public static Action<bool> LUCKY_DRAW;
}
