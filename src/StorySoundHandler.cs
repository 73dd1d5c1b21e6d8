using UnityEngine;

/// <summary>
/// Plays the sound of a story door when its sequence starts.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class StorySoundHandler : MonoBehaviour
{
    public void TurnOnSound()
    {
        GetComponent<AudioSource>().Play();
    }
}
