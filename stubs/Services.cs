// Stand-in for the Unity player's host services (PlayerPrefs, Application, Debug, AudioSource,
// AudioClip). Not Unity's code and no device: preferences go to a file the host names (or stay in
// memory), and what would open a page, quit, log or sound is printed instead.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values = new Dictionary<string, int>();
        static string file;

        /// <summary>Stand-in only: where Save writes and the values come from; null keeps them in memory.</summary>
        public static void Use(string path)
        {
            file = path;
            values = new Dictionary<string, int>();
            if (path != null && File.Exists(path))
            {
                foreach (string[] pair in File.ReadAllLines(path).Select(l => l.Split('=')))
                {
                    values[pair[0]] = int.Parse(pair[1]);
                }
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value) => values[key] = value;

        public static void Save()
        {
            if (file != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
                File.WriteAllLines(file, values.Select(v => v.Key + "=" + v.Value));
            }
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android,
        IPhonePlayer
    }

    public static class Application
    {
        /// <summary>A desktop player unless the host or a test sets another.</summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

        /// <summary>Stand-in only: set by Quit, so the host ends its loop.</summary>
        public static bool quitRequested;

        public static void OpenURL(string url) => Debug.Print("open url: " + url);

        public static void Quit()
        {
            Debug.Print("quit");
            quitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message, Object context = null) => Print("log: " + message);

        public static void LogError(object message, Object context = null) => Print("error: " + message);

        public static void LogException(Exception exception) => Print("exception: " + exception);

        internal static void Print(string line) => Console.WriteLine(line);
    }

    public class AudioClip : Object
    {
        public readonly float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    /// <summary>Prints the name of each clip it plays, in place of sound.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void PlayOneShot(AudioClip clip) => Debug.Print("sound: " + clip?.name);

        public void Play() => Debug.Print("play: " + clip?.name);

        public void PlayDelayed(float delay) => Engine.StartCoroutine(this, PlayAfter(delay, clip));

        IEnumerator PlayAfter(float delay, AudioClip delayed)
        {
            yield return new WaitForSeconds(delay);
            Debug.Print("play: " + delayed?.name);
        }
    }
}
