// The host's part: the scene list and the prefabs that Unity would load for this game.
using System;
using UnityEngine;

public static partial class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene(0, "Menu", BuildMenu);
        for (int level = 1; level <= 5; level++)
        {
            int index = level;
            Engine.RegisterScene(index, "Level" + index, () => BuildLevel(index));
        }
        Engine.RegisterScene(6, "Bonus", () => BuildLevel(6));
        Engine.RegisterAssetType("Materials/", typeof(Material));
        RegisterPrefabs();
        RegisterRecordings();
    }
}
