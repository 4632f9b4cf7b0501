/*
 * Asset definition for a purchasable ball: unlock and daily-reward flags, ad count, price, shop
 * text and icon, texture and trail color.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ball_00")]
public class BallData : ScriptableObject
{
    public bool unlockByDefault;
    public bool isDailyReward;
    public int numberOfAdsToWatch;
    public int Price;
    public string Name;
    [TextArea]
    public string Description;
    public Sprite ShopIcon;
    public Texture texture;
    public Color trailColor = Color.white;
}
