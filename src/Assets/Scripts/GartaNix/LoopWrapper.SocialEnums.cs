/*
 * Declares, inside the partial LoopWrapper singleton, enums for kinds of social results and social
 * services, each with explicit integer values.
 */
namespace GartaNix
{
    public partial class LoopWrapper : Singleton<LoopWrapper>, atlas.AdsManager.IAdsListener
    {
        /// <summary>
        /// Values are explicit and run from 0 to 16 without gaps. Being protected, this enum is
        /// visible only inside LoopWrapper and its subclasses.
        /// </summary>
        protected enum SocialResultType
        {
            NONE = 0,
            LOGIN_STATUS_CHANGED = 1,
            LOGIN_GAIA_RESULT = 2,
            GET_FACEBOOK_SHARE_PICTURE_RESULT = 3,
            SHARE_FACEBOOK_RESULT = 4,
            GET_USER_ID_RESULT = 5,
            GET_ACCESS_TOKEN_RESULT = 6,
            GET_USERNAME_RESULT = 7,
            GET_AVATAR_RESULT = 8,
            IMPORT_FACEBOOK_FRIENDS_RESULT = 9,
            POST_ACHIEVEMENT_RESULT = 10,
            CHANGE_ACHIEVEMENT_RESULT = 11,
            RESET_ACHIEVEMENT_RESULT = 12,
            GET_ALL_ACHIEVEMENT_RESULT = 13,
            POST_LEADERBOARD_SCORE_RESULT = 14,
            SHOW_LEADERBOARD_RESULT = 15,
            GET_LEADERBOARDS_RESULT = 16
        }

        /// <summary>
        /// Public, with explicit values 0 to 2.
        /// </summary>
        public enum SocialServiceType
        {
            FACEBOOK = 0,
            GAME_CENTER = 1,
            GAME_API = 2
        }
    }
}
