using UnityEngine;

// The scene of a round: the ball, players, enemies, goal and keeper, cameras, HUD, revive and result screens, tutorial.
public static partial class Scene
{
    static void Round()
    {
    }
}
