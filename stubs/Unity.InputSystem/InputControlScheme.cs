// Stand-in for UnityEngine.InputSystem.InputControlScheme: a named group of bindings read from an input actions asset.
namespace UnityEngine.InputSystem
{
    public struct InputControlScheme
    {
        public InputControlScheme(string name, string bindingGroup)
        {
            this.name = name;
            this.bindingGroup = bindingGroup;
        }

        public string name { get; }

        public string bindingGroup { get; }
    }
}
