using System;

namespace Host
{
    /// <summary>
    /// Builds the scene SceneManager asks for, as the editor saved it.
    /// </summary>
    public static class Scenes
    {
        public static void Build(string name)
        {
            switch (name)
            {
                case "loading": LoadingScene.Build(); break;
                case "menu": MenuScene.Build(); break;
                case "level": LevelScene.Build(); break;
                default: throw new ArgumentException("no scene named " + name);
            }
        }
    }
}
