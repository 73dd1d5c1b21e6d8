// Stand-in for Unity's scripting API: Time, Input, Screen, Application, PlayerPrefs, Debug and SceneManager, fed by StandIn.Engine.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get { return (float)Engine.time; } }
        public static float timeSinceLevelLoad { get { return (float)(Engine.time - Engine.levelLoadTime); } }
    }

    public enum KeyCode { None, Space, A, D, W, LeftArrow, RightArrow }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) { return Engine.held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return Engine.down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return Engine.up.Contains(key); }
        public static Vector3 mousePosition { get { return Engine.MousePosition; } }
        public static int touchCount { get { return Engine.Touches.Count; } }
        public static Touch GetTouch(int index) { return Engine.Touches[index]; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
        internal static void Reset() { SetResolution(1920, 1080, true); }
    }

    public static class Application
    {
        /// <summary>
        /// isPlaying is always true in this stub, unlike Unity, where it is false in the editor
        /// outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> store = new Dictionary<string, int>();
        public static void SetInt(string key, int value) { store[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return store.TryGetValue(key, out int v) ? v : defaultValue; }
        public static bool HasKey(string key) { return store.ContainsKey(key); }
        public static void DeleteKey(string key) { store.Remove(key); }
        public static void DeleteAll() { store.Clear(); }
        /// <summary>
        /// Save does nothing in this stub and values live only in the in-memory store, unlike
        /// Unity, which writes PlayerPrefs to storage that outlasts the process.
        /// </summary>
        public static void Save() { }
    }

    public static class Debug
    {
        public static void LogWarning(object message, Object context = null) { Console.WriteLine("Warning: " + message); }
        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
            Engine.Errors.Add(exception);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.sceneIndex }; }
        public static void LoadScene(int sceneBuildIndex) { Engine.pendingScene = sceneBuildIndex; }
        internal static void RaiseLoaded() { sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single); }
        internal static void Reset() { sceneLoaded = null; }
    }
}
