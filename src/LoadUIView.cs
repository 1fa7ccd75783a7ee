using System;
using UnityEngine;

/// <summary>
/// The loading screen shown while a view is switched.
/// </summary>
public class LoadUIView : MonoBehaviour
{
    public void StartoadView(Action action)
    {
        gameObject.SetActive(true);
        action();
    }

    public void EndLoadView(Action action)
    {
        gameObject.SetActive(false);
        if (action != null)
        {
            action();
        }
    }
}
