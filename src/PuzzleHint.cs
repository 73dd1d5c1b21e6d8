using UnityEngine;

/// <summary>
/// Marks a hint object of a stage ("Hint_RestRoom" is found by name).
/// </summary>
public class PuzzleHint : MonoBehaviour
{
}
