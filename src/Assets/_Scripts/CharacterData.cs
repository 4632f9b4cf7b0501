/*
 * Asset definition for a playable character: unlock and reward flags, ad count, price, text, skill
 * icon, skill and model name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "char_00")]
public class CharacterData : ScriptableObject
{
    public bool unlockByDefault;
    public bool isDailyReward;
    public int numberOfAdsToWatch;
    public int Price;
    public string Name;
    [TextArea]
    public string Description;
    public Sprite SKillIcon;
    public PlayerSkill Skill;
    public string modelName;
}
