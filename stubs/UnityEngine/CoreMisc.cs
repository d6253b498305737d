// Stand-in for Unity's small services (UnityEngine): Debug and Gizmos, Application, PlayerPrefs
// (kept in memory for the run), JsonUtility, and scene loading (UnityEngine.SceneManagement).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("ERROR: " + message);
        /// <summary>
        /// Draws nothing, unlike Unity, which shows the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 direction, Color color = default) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default) { }
        public static void Break() { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public static class Application
    {
        /// <summary>
        /// Only raises the flag that ends the host loop; Unity closes the player.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Held in memory only and cleared by Engine.Reset; Unity keeps these values on disk
        /// between runs.
        /// </summary>
        internal static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => _values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => _values[key] = value;
        public static string GetString(string key, string defaultValue = "") => _values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => _values[key] = value;
    }

    /// <summary>Public fields of plain types, as Unity serializes them.</summary>
    public static class JsonUtility
    {
        private static IEnumerable<FieldInfo> Fields(object obj)
        {
            foreach (var field in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (field.FieldType.IsPrimitive || field.FieldType.IsEnum || field.FieldType == typeof(string))
                    yield return field;
        }

        public static string ToJson(object obj)
        {
            var values = new Dictionary<string, object>();
            foreach (var field in Fields(obj)) values[field.Name] = field.GetValue(obj);
            return JsonSerializer.Serialize(values);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            using var document = JsonDocument.Parse(json);
            foreach (var field in Fields(objectToOverwrite))
                if (document.RootElement.TryGetProperty(field.Name, out var value))
                    field.SetValue(objectToOverwrite, value.Deserialize(field.FieldType));
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// Loads at once, unlike Unity, which finishes the load in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.LoadNow(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadLater(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };
    }
}
