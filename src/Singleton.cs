/*
 * Generic base that keeps one persistent instance of each subclass type T. The first instance to
 * wake takes the static slot and is kept across scene loads. A later one destroys its own
 * GameObject before its SingletonAwake runs. Instance returns the slot, filling it on first use
 * with an object found in the scene or, if none is found, a new GameObject named after the type.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    private static T instance;
    private void Awake()
    {
        // The instance != this check lets an object that Instance already found pass through Awake
        // and still be made persistent.
        if (instance != null && instance != this)
        {
            // The existing instance wins, e.g. over a copy in a reloaded scene, and the return
            // skips the copy's SingletonAwake.
            Destroy(gameObject);
            return;
        }

        instance = this as T;
        DontDestroyOnLoad(gameObject);

        SingletonAwake();
    }

    public static T Instance
    {
        get
        {
            if(instance == null)
            {
                // FindFirstObjectByType searches the loaded scenes for an active object of type T.
                instance = FindFirstObjectByType<T>();

                if(instance == null)
                {
                    // AddComponent runs Awake at once, and that Awake finds the slot empty, takes
                    // it and marks the object DontDestroyOnLoad.
                    instance = new GameObject(typeof(T).ToString()).AddComponent<T>();
                }
            }

            return instance;
        }
    }

    private void Start()
    {
        SingletonStart();
    }

    private void OnEnable()
    {
        SingletonOnEnable();
    }

    private void OnDisable()
    {
        SingletonOnDisable();
    }

    private void Update()
    {
        SingletonUpdate();
    }

    private void FixedUpdate()
    {
        SingletonFixedUpdate();
    }

    private void LateUpdate()
    {
        SingletonLateUpdate();
    }

    public virtual void SingletonAwake()
    { }

    public virtual void SingletonStart()
    { }
    public virtual void SingletonOnEnable()
    { }
    public virtual void SingletonOnDisable()
    { }
    public virtual void SingletonUpdate()
    { }
    public virtual void SingletonFixedUpdate()
    { }
    public virtual void SingletonLateUpdate()
    { }
}
