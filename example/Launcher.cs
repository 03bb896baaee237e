using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Starts the game as the player does: the loading scene first, then frames until the menu is up.
    /// </summary>
    public static class Launcher
    {
        const int MaxFrames = 600;

        public static void Start(string dataPath)
        {
            EngineHost.Reset();
            ResetScripts();
            EngineHost.DataPath = Path.GetFullPath(dataPath);
            EngineHost.BuildScene = Scenes.Build;
            EngineHost.AnimatorChanged = Clips.Changed;
            Clips.Start();

            SceneManager.LoadScene("loading");
            for (int i = 0; i < MaxFrames && SceneManager.GetActiveScene().name != "menu"; i++)
                EngineHost.Step();

            if (SceneManager.GetActiveScene().name != "menu")
                throw new InvalidOperationException("the menu was not reached in " + MaxFrames + " frames");
            // One more frame, so the menu's Start methods have run.
            EngineHost.Step();
        }

        // A start is a new process for the game's scripts: their static fields (Locking's counter, PlayerCollision's
        // lists...) go back to their initial values.
        static void ResetScripts()
        {
            foreach (var type in typeof(GlobalManager).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters)
                    continue;
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsLiteral && !field.IsInitOnly)
                        field.SetValue(null, null);
                }
                // Reflection's TypeInitializer.Invoke does not run an initializer twice; a call emitted to it does.
                if (type.TypeInitializer != null)
                {
                    var rerun = new System.Reflection.Emit.DynamicMethod("rerun", null, Type.EmptyTypes, type.Module, true);
                    var il = rerun.GetILGenerator();
                    il.Emit(System.Reflection.Emit.OpCodes.Call, type.TypeInitializer);
                    il.Emit(System.Reflection.Emit.OpCodes.Ret);
                    rerun.Invoke(null, null);
                }
            }
        }
    }
}
