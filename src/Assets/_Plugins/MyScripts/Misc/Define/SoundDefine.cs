/*
 * Sound identifiers grouped into numbered blocks: interface sounds from 0, gameplay sounds from
 * 100, ambience at 300 and game over at 400.
 */
using UnityEngine;

namespace SoundDefine
{
    [System.Serializable]
    public enum ID
    {
        NONE,

        UI_BROWSE,
        UI_BACK,
        UI_CLAIM,
        UI_CONFIRM,
        UI_NA,
        UI_PHOTO,
        UI_UNLOCK,
		UI_OBJECTIVE_COMPLETE,
		UI_COUNTDOWN,
		UI_SPEND_SC,
		UI_EARN_NEW_SKIN,
        UI_GACHA,
        UI_SELECT,
        UI_SKIN_SWITCH,
        UI_WHOOSH_TRANSITION,
        UI_NEW_HIGHSCORE,
        UI_GET_CUP,
        UI_CLAIM_INTRO,
        UI_CLAIM_SELECT_BALL_GOLD,
        UI_WELCOME_COIN,
        UI_CLAIM_SELECT_BALL_ITEM,
        UI_FLYING_COINS,

        /// <summary>
        /// The explicit 100 keeps this block fixed when UI entries are added. Inside the block
        /// values count up, so BALL_HIT_POST is 124. Inserting a line mid-block shifts every later
        /// value, which changes what an enum stored by Unity as an integer resolves to.
        /// </summary>
        AP_PASSING_BALL = 100,
        AP_SHOOTING_BALL,
        AP_BALL_STOPED,
        AP_COLLECT_BOTTLE,
        AP_COMBO_2X,
        AP_COMBO_3X,
        AP_COMBO_4X,
        AP_COMBO_5X,
        AP_CROWD_BOO,
        AP_CROWD_CHEERS,
        AP_CROWD_SCORE,
        AP_HIT_GOAL_NET,
        AP_CROWD_SUPER_STATE,
        AP_TACKLE,
        AP_FOOTSTEP,
        AP_SUPER_STATE,
        AP_SUPER_STATE_HORN,
        SHOOT_LOSE,
        SHOOT_SUCCESS,
        FIRE_WORK,
        GOAL_COUNTER,
        COIN_APPEAR,
        SUPER_STATE_HIT_ENEMY,
        SLOW_MOTION,
        BALL_HIT_POST,

        AMB = 300,

        GAMEOVER = 400
    }
}
