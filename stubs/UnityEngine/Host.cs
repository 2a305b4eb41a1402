// Stand-in for the Unity engine: the frame loop, scenes, time, keyboard and the Inspector's field setting,
// which the host program (here the example) drives as Unity's player would.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(MonoBehaviour owner, IEnumerator routine, float wake)> coroutines = new();
        internal static HashSet<string> held = new HashSet<string>(), previous = new HashSet<string>();
        public static Action[] scenes;
        public static int scene;

        // Destroys the current scene's objects and runs the builder of scene `index`.
        public static void Load(int index)
        {
            objects.ToList().ForEach(Object.Destroy);
            coroutines.Clear();
            scene = index;
            scenes[index]();
        }

        // One frame with these keys held ("a", "d", "space", "e", "r", "p").
        public static void Step(params string[] keys)
        {
            previous = held;
            held = new HashSet<string>(keys);
            Time.time += Time.deltaTime;
            var live = Behaviours();
            foreach (var b in live.Where(b => !b.awoken)) { b.awoken = true; Send(b, "Awake"); Send(b, "OnEnable"); }
            foreach (var b in live.Where(b => !b.started)) { b.started = true; Send(b, "Start"); }
            foreach (var b in Behaviours()) if (b && b.started) Send(b, "Update");
            Physics2D.Simulate();
            foreach (var c in coroutines.Where(c => c.wake <= Time.time + 0.0001f).ToList())
                if (coroutines.Remove(c) && c.owner) Resume(c.owner, c.routine);
        }

        // Sets a serialized field by name as the Inspector does; an enum from its name.
        public static void Set(object target, string field, object value)
        {
            var f = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            f.SetValue(target, value is string s && f.FieldType.IsEnum ? Enum.Parse(f.FieldType, s) : value);
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext()) coroutines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        static List<MonoBehaviour> Behaviours() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

        // Messages are found by name, private methods included.
        internal static void Send(MonoBehaviour target, string message, params object[] args) =>
            target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Round(float f) => MathF.Round(f);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public enum KeyCode { P }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Host.held.Contains(key.ToString().ToLower()) && !Host.previous.Contains(key.ToString().ToLower());
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadSceneAsync(int sceneBuildIndex) => Host.Load(sceneBuildIndex);
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
    }
}
