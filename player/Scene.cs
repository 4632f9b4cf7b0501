using UnityEngine;

// What the game's first scene holds, built from the game's own classes.
public static partial class Scene
{
    public static void Build()
    {
        built.Clear();
        Boot();
        Fill();
    }

    static void Boot()
    {
        Add<LoopStartUp>(Go("LoopStartUp"));
    }
}
