using UnityEngine;

// The shops, lucky draw, daily and hourly rewards, missions, achievements, rate popup, cheats and share.
public static partial class Scene
{
    static void Shops()
    {
    }
}
