using System;
using UnityEngine;

/// <summary>
/// Enters the battle. The battle scene itself is not part of this source.
/// </summary>
public class LoadBattle : MonoBehaviour
{
    public void EnterBattle(Action action)
    {
        action();
    }
}
