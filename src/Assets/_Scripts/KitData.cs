/*
 * Asset definition for a kit: unlock and reward flags, ad count, name, icon, description, texture,
 * color and color tag.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "kit_00")]
public class KitData : ScriptableObject
{
    public bool unlockByDefault;
    public bool isDailyReward;
    public int numberOfAdsToWatch;
    public string Name;
    public Sprite kitIcon;
    [TextArea]
    public string Description;
    public Texture texture;
    public Color kitColor = Color.blue;
    public KitColorTag ColorTag;
}
