/*
 * Asset definition for a celebration item: unlock flags, ad count, price, text, icon and animation
 * name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "celeb_00")]
public class CelebData : ScriptableObject
{
    public bool unlockByDefault;
    public bool isDailyReward;
    public int numberOfAdsToWatch;
    public int Price;
    public string Name;
    [TextArea]
    public string Description;
    public Sprite Icon;
    public string animName;
}
