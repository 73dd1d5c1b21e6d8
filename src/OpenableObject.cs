using UnityEngine;

/// <summary>
/// A door the hero opens with the interaction key; each door type adds its own order rules.
/// </summary>
public class OpenableObject : InteractiveObject
{
    public bool WillOpen = true;
    [HideInInspector]
    public bool IsOpen;
    [HideInInspector]
    public Animator Anim;
    [HideInInspector]
    public AudioSource ObjectSFX;

    public virtual void TryOpen()
    {
        // A door that is not allowed to open stays shut.
        if (WillOpen)
        {
            IsOpen = true;
            if (Anim)
            {
                Anim.SetBool("Open", true);
            }
        }
    }
}
