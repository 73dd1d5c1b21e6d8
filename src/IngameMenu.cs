using UnityEngine;

/// <summary>
/// The pause menu; touches are ignored while it is open.
/// </summary>
public class IngameMenu : MonoBehaviour
{
    [HideInInspector]
    public bool IsMenuOpen;
}
