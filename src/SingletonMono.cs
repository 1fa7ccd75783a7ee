using UnityEngine;

/// <summary>
/// I is the scene's instance of T, found on first use and found again once the scene that held it
/// is gone.
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T I
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }
}
