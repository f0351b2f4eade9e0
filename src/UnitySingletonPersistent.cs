using UnityEngine;

/// <summary>
/// Base of the managers that live for the whole session. The first copy survives scene loads;
/// a copy that a later scene brings along removes itself.
/// </summary>
public class UnitySingletonPersistent<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            // Found on demand, so scripts whose Awake runs before the manager's can still reach it.
            if (instance == null) instance = FindObjectOfType<T>();
            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance == null) instance = this as T;
        if (instance != this)
        {
            // Disabled at once so the copy gets no Start or scene-load message before it goes.
            enabled = false;
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }
}
