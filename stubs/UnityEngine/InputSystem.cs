// Stand-in for the Unity engine's Input System: action maps and actions that read the keys the host holds.
namespace UnityEngine.InputSystem
{
    public class InputActionMap
    {
        internal bool enabled;

        public InputActionMap(string name) { }

        public InputAction AddAction(string name, string binding = null)
        {
            var action = new InputAction { map = this };
            if (binding != null) action.bindings.Add(("", binding));
            return action;
        }

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;
    }

    public class InputAction
    {
        internal InputActionMap map;
        internal List<(string part, string path)> bindings = new();

        public CompositeSyntax AddCompositeBinding(string composite) => new CompositeSyntax { action = this };

        public T ReadValue<T>() where T : struct => (T)(object)Value(Host.held);
        public bool WasPressedThisFrame() => Value(Host.held) != 0 && Value(Host.previous) == 0;
        public bool WasReleasedThisFrame() => Value(Host.held) == 0 && Value(Host.previous) != 0;

        // A key bound as "<Keyboard>/a"; the part "Negative" of a 1D axis counts -1, any other +1.
        float Value(HashSet<string> keys) => !map.enabled ? 0 :
            bindings.Where(b => keys.Contains(b.path.Substring(b.path.LastIndexOf('/') + 1))).Sum(b => b.part == "Negative" ? -1f : 1f);

        public struct CompositeSyntax
        {
            internal InputAction action;

            public CompositeSyntax With(string name, string binding)
            {
                action.bindings.Add((name, binding));
                return this;
            }
        }
    }
}
