// Stand-in for the engine's Component: the part of a GameObject that the game's scripts reach
// through gameObject, transform, GetComponent, CompareTag and SendMessage.
namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);

        /// <summary>Called on a copy made by Instantiate, to copy what a field copy shares.</summary>
        internal virtual void OnCloned() { }
    }
}
