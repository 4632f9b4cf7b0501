/// <summary>
/// Shared enums and string constants for game state, customization, rewards, skills and ad setup,
/// plus a static Define class of display strings. Nothing here runs, so each value's meaning comes
/// from the code that switches on, compares or shows it.
/// </summary>
public enum KitColorTag
{
	WHITE,
	RED,
	YELLOW,
	GREEN,
	BLUE
}

public enum CustomType
{
    CHARACTER,
    KIT,
    BALL,
    CELEB
}

public enum BallState
{
	AT_FEET,
	MOVING,
	FLYING,
	TACKLED,
	FINISHED,
	AT_GK_HAND
}

public enum GkState
{
	IDLING,
	JUMPING,
	CHARGING,
	TACKLING,
}

public enum PlayerState
{
	RUNNING,
	IDLING,
	PASSING,
	MOVING_OUT,
	SHOT_TAKEN,
}

public enum EnemyType
{
	DEFAULT, 
	SPRINTER, 
	MAGNET, 
	HEAVY
}

public enum EnemyState
{
	CHASING,
	END_CHASE,
	MOVING_OUT,
	MARKING
}

public enum AdsCheckingProgress
{
	/// <summary>
	/// Values rise with each step, so stages can be ordered by comparing them numerically; for
	/// example, (int)CRMINIT is 80 and DONE is 100.
	/// </summary>
	NONE = 0,
	START = 10,
	ONLINE = 30,
	GAIAINIT = 50,
	HESTIAINIT = 70,
	CRMINIT = 80,
	ADSAVAILABLE = 90,
	DONE = 100
}

public enum LeaderboardType
{
	/// <summary>
	/// Numbering starts at 1, so default(LeaderboardType) is 0, which matches no member.
	/// </summary>
	TOP = 1,
	AROUNDME,
	FRIENDS,
	LOCATION
}

public enum LinkCredentialFlow
{
	NO_LINK,
	SINGLE_DEVICE,
	MULTIPLE_DEVICES
}

public enum LocalPushNotificationType
{
	INACTIVE_1DAY,
	INACTIVE_3DAY,
	INACTIVE_7DAY,
	MISSION,
	DAILY_REWARD,
	HOURLY_REWARD
}

public enum OnFieldAllies
{
	/// <summary>
	/// MAIN is 1 and ALLY_2 is 3, so an unset field holds 0, which names no member.
	/// </summary>
	MAIN = 1,
	ALLY_1,
	ALLY_2
}

public enum PlayerSkill
{
	NONE,
	QUICK_PASS_1,
	QUICK_PASS_2,
	FIRST_DRIBBLE_1,
	EXTRA_BOTTLE_1,
	EXTRA_BOTTLE_2,
	EXTRA_SCORE_CHANCE_1,
	EXTRA_SCORE_CHANCE_2,
	EXTRA_DRIBBLE_CHANCE_1,
	EXTRA_DRIBBLE_CHANCE_2,
	EXTRA_SUPER_DURATION_1,
	EXTRA_SUPER_DURATION_2,
	EXTRA_COIN_1,
	COMBO_COIN_1,
	EXTRA_COMBO_1,
	EXTRA_SHOOT_TIME_1,
	EXTRA_SHOOT_TIME_2,
	COMBO_AREA_1,
	REDUCE_SWIPE_LENGTH_1
}

public enum RewardType
{
	/// <summary>
	/// The first four values, 0 to 3, line up with CustomType member by member, while GOLD and
	/// COUNT sit apart at 99 and 100.
	/// </summary>
	CHARACTER,
	KIT,
	BALL,
	CELEB,
	GOLD = 99,
	COUNT = 100
}

public enum SubRecord
{
	COMBO_3,
	COMBO_5,
	COMBO_10,
	COLLECT_COIN_10,
	COLLECT_COIN_20,
	/// <summary>
	/// COUNT is 5, the number of records above it.
	/// </summary>
	COUNT
}


public static class Define
{
    public const string STRING_SINGLE_SPACE = " ";

	public const string EMPTY_KIT_NAME = "empty";

    public static class Combo {
		public const string STRING_COMBO_ONE = "+1";
		public const string STRING_COMBO_TWO = "+2\nCLOSE ONE";
		public const string STRING_COMBO_THREE = "+3\nGREAT !";
		public const string STRING_COMBO_FOUR = "+4\nAMAZING !";
		public const string STRING_COMBO_FIVE = "+5\nAWESOME !";
	}

	public const string STRING_FORWARD_SLASH = "/";
	public const string STRING_QUESTION_SLASH = "? /";
	public const string STRING_GOAL = "Goal";
	public const string STRING_PLUS_ONE = "+1"; 
	public const string STRING_HASH = "#";
}
