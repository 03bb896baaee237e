// Stand-in for the Unity engine: GUI (immediate-mode GUI; nothing is drawn here).
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color = Color.white;

        public static void Label(Rect position, string text) { }
    }
}
