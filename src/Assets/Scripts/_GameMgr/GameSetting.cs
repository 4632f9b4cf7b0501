/*
 * Holds gameplay and ad tuning values in a scene singleton whose inspector defaults apply until
 * GameDB raises GAME_SETTING_UPDATE. The handler then reads the GlobalConfig node of the CRM_HEAD
 * data in GameDB, taking each setting from its "Value" child. It also rebuilds the daily reward
 * list from the DailyReward array. Other scripts, such as PlayerController for dribble speed and
 * chances, read these values through Instance. Values read before the update are the defaults.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;


public class GameSetting : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; if several instances exist, the last one to wake is the one returned.
    /// </summary>
    public static GameSetting Instance;
    public Vector2 maxDriveForce;

    /// <summary>
    /// The last GlobalConfig node received, kept after the update.
    /// </summary>
    public JSONNode masterNode;

    public bool EnableADS = true;
    public bool EnableIGP = true;
    public bool EnableRateGame = true;
    public bool EnableConsent = true;
    public int IV_Reward_SC_MM = 4;
    public int IV_Reward_SC_Result_Menu = 10;
    public int Hourly_Reward_Time_1 = 360;
    public int Exit_Result_Menu_Trigger_Times = 3;

    [HeaderAttribute ("MISSION")]
    public float missionCooldown = 3f;
    public float missionAPCooldown = 3f;

    [HeaderAttribute ("SKILLS CONFIG")]
    public float DribbleSpeed = 25f;
    public float TimeToEarnCoin = 1.5f;

    public float NormalPassSpeed = 30f;
    public float NormalShootSpeed = 80f;
    public float NormalShootTime = 5f;
    public float NormalComboRadius = 3.5f;

    [Space (10)]
    public float FastPassSpeed_Lvl_1 = 40f;
    public float FastPassSpeed_Lvl_2 = 50f;

    [Space (10)]
    public float ExtraScoreChance_Lvl_1 = 0.1f;
    public float ExtraScoreChance_Lvl_2 = 0.2f;

    [Space (10)]
    public float ExtraDribbleChance_Lvl_1 = 0.1f;
    public float ExtraDribbleChance_Lvl_2 = 0.2f;

    [Space (10)]
    public float ExtraSuperDuration_Lvl_1 = 2f;
    public float ExtraSuperDuration_Lvl_2 = 3f;

    [Space (10)]
    public float ExtraShootTime_Lvl_1 = 1f;
    public float ExtraShootTime_Lvl_2 = 2f;

    [Space(10)]
    public float ExtraComboRadius_Lvl_1 = 0.5f;

    [Space (10)]
    public float ShootBiasReduction = 4f;

    [HeaderAttribute ("SHOOTING CONFIG")]
    public float bias = 15f;
    public float threshold = 0.2f;

    [HeaderAttribute ("DAILY REWARD CONFIG")]
    public List<DailyReward.DailyItem> DailyItemList = new List<DailyReward.DailyItem>();
    
    void Awake ()
    {
        Instance = this;
        // The update may arrive at any time after Awake. maxDriveForce, missionAPCooldown,
        // DribbleSpeed, bias and threshold are never assigned by the handler and keep their
        // inspector values.
        GameDB.GAME_SETTING_UPDATE += OnGameSettingUpdate;
    }

    void OnGameSettingUpdate(){
        Debug.Log("OnGameSettingUpdate");
        masterNode = GameDB.Instance.CRM_HEAD["GlobalConfig"];

        // Each key is read as node[key]["Value"] and assigned unconditionally, so the config value
        // replaces the default whatever it holds.
        EnableADS = masterNode["EnableADS"]["Value"].AsBool;
        EnableIGP = masterNode["EnableIGP"]["Value"].AsBool;
        EnableRateGame = masterNode["EnableRateGame"]["Value"].AsBool;
        EnableConsent = masterNode["EnableConsent"]["Value"].AsBool;
        IV_Reward_SC_MM = masterNode["IV_Reward_SC_MM"]["Value"].AsInt;
        IV_Reward_SC_Result_Menu = masterNode["IV_Reward_SC_Result_Menu"]["Value"].AsInt;
        Exit_Result_Menu_Trigger_Times = masterNode["Exit_Result_Menu_Trigger_Times"]["Value"].AsInt;
        
        TimeToEarnCoin = masterNode["TimeToEarnCoin"]["Value"].AsFloat;
        
        // Here the config key names differ from the field names: ShootTime, ShootSpeed, PassSpeed
        // and ComboRadius fill the Normal fields.
        NormalShootTime = masterNode["ShootTime"]["Value"].AsFloat;

        NormalShootSpeed = masterNode["ShootSpeed"]["Value"].AsFloat;
        NormalPassSpeed = masterNode["PassSpeed"]["Value"].AsFloat;
        NormalComboRadius = masterNode["ComboRadius"]["Value"].AsFloat;

        FastPassSpeed_Lvl_1 = masterNode["FastPassSpeed"]["Value"].AsFloat; 
        FastPassSpeed_Lvl_2 = masterNode["FastPassSpeed_2"]["Value"].AsFloat; 

        ExtraDribbleChance_Lvl_1 = masterNode["ExtraDribbleChance"]["Value"].AsFloat;
        ExtraDribbleChance_Lvl_2 = masterNode["ExtraDribbleChance_2"]["Value"].AsFloat;

        ExtraSuperDuration_Lvl_1 = masterNode["ExtraSuperDuration"]["Value"].AsFloat;
        ExtraSuperDuration_Lvl_2 = masterNode["ExtraSuperDuration_2"]["Value"].AsFloat;

        ExtraScoreChance_Lvl_1 = masterNode["GoalkeeperReduceChance"]["Value"].AsFloat;
        ExtraScoreChance_Lvl_2 = masterNode["GoalkeeperReduceChance_2"]["Value"].AsFloat;

        ExtraShootTime_Lvl_1 = masterNode["ExtraShootTime"]["Value"].AsFloat;
        ExtraShootTime_Lvl_2 = masterNode["ExtraShootTime_2"]["Value"].AsFloat;

        ExtraComboRadius_Lvl_1 = masterNode["ExtraComboRadius"]["Value"].AsFloat;


        Hourly_Reward_Time_1 = masterNode["Hourly_Reward_Time_1"]["Value"].AsInt;



        ShootBiasReduction = masterNode["ShootBiasReduction"]["Value"].AsFloat;

        float _config = masterNode["MissionCooldown"]["Value"].AsFloat;
        // Unlike the other settings, MissionCooldown replaces the current value only when it is
        // positive; 0 or a negative value keeps 3 s or the inspector value.
        if(_config > 0){
            missionCooldown = _config;
        }

        var _node = GameDB.Instance.CRM_HEAD["DailyReward"].AsArray;
        // The list is rebuilt in array order, so repeated updates replace the entries rather than
        // append to them.
        DailyItemList.Clear();
        for (int i = 0;i<_node.Count;i++){
            var _dailyNode = _node[i];
            string _type = _dailyNode["Type"].Value;
            string _id = _dailyNode["ID"].Value;
            int _amount = _dailyNode["Amount"].AsInt;
            DailyReward.DailyItem _one = new DailyReward.DailyItem(_type, _id, _amount);
            DailyItemList.Add(_one);
            
        }
    }
}
