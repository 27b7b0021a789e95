// Stand-in for the engine's UnityEngine.Object: a name, Destroy, Instantiate, DontDestroyOnLoad,
// FindFirstObjectByType, and a destroyed object that compares equal to null.
namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object obj) => obj != null;

        /// <summary>
        /// Equality here is by reference only, so a destroyed object does not equal null; Unity's
        /// Equals does, as its == does.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        internal Object CloneShallow() => (Object)MemberwiseClone();

        public static void Destroy(Object obj) => World.Destroy(obj);

        public static T Instantiate<T>(T original) where T : Object => (T)World.Instantiate(original);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            go.transform.root.gameObject.kept = true;
        }

        public static T FindFirstObjectByType<T>() where T : Object
        {
            foreach (Component component in World.Components())
            {
                if (component is T found && component.gameObject.activeInHierarchy)
                    return found;
            }
            return null;
        }
    }
}
