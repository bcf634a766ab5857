// The build list of the game, as the Unity build settings name it: each scene built in C# by its function.
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("MainMenu", MainMenuScene.Build);
        Engine.RegisterScene("GameManager", GameManagerScene.Build);
        Engine.RegisterScene("UpgradeMenu", UpgradeMenuScene.Build);
        Engine.RegisterScene("World02", World02Scene.Build);
    }
}
