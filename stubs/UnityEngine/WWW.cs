// Stand-in for the Unity engine: WWW (local files only), AndroidJavaClass/AndroidJavaObject (not Android) and Resources (no assets).
using System;
using System.IO;

namespace UnityEngine
{
    // Reads a file path or a file:// URL at once; any other URL ends with an error.
    public sealed class WWW : IDisposable
    {
        public WWW(string url)
        {
            string path = url.StartsWith("file://", StringComparison.Ordinal) ? new Uri(url).LocalPath : url;
            if (url.Contains("://") && !url.StartsWith("file://", StringComparison.Ordinal))
                error = "Cannot connect to destination host";
            else if (!File.Exists(path))
                error = "Cannot open file " + path;
            else
                bytes = File.ReadAllBytes(path);
        }

        public bool isDone => true;

        readonly string error;

        public byte[] bytes { get; } = new byte[0];

        // The size comes from a PNG header; anything else gives the engine's 8x8 stand-in picture.
        public Texture2D texture
        {
            get
            {
                if (error != null)
                    return null;
                bool png = bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
                return png ? new Texture2D(BigEndian(16), BigEndian(20)) : new Texture2D(8, 8);
            }
        }

        int BigEndian(int at) => bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];

        // Nothing native is held here.
        public void Dispose() { }

        public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");
    }

    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className) => throw NotAndroid();

        public T Call<T>(string methodName, params object[] args) => throw NotAndroid();

        internal static Exception NotAndroid() => new Exception("AndroidJavaObject is only available on Android");
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T CallStatic<T>(string methodName, params object[] args) => throw NotAndroid();
    }

    public static class Resources
    {
        public static Object Load(string path) => null;
    }
}
