using UnityEngine;

/// <summary>
/// A fighter's HUD in battle.
/// </summary>
public class Hub : MonoBehaviour
{
}
