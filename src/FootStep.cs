/*
 * Plays a random footstep clip when this trigger touches a collider. In Forest scenes it also
 * emits one particle turned toward the character's heading. Forest contacts count only against a
 * collider named "grid", and only after Activate runs DelayTime seconds after Start. BoyRoom
 * contacts play on any collider and ignore the delay.
 */
using UnityEngine;

public class FootStep : MonoBehaviour
{
    public enum SceneType { BoyRoom, Forest }
    public SceneType Type = SceneType.Forest;
    public Rigidbody Character;
    public ParticleSystem p1;
    public AudioSource footstepAudio;
    public AudioClip[] clips, bushclips;
    public bool BushSoundEnable;
    public bool RunParticle = true;
    
    private bool Active;
    private float DelayTime = 0.3f;
    private void Start()
    {
        Invoke("Activate", DelayTime);
    }
    void OnTriggerEnter(Collider other)
    {
        if (Type == SceneType.Forest && Active && other.name == "grid")
        {
            
            if (RunParticle)
            {
                // The yaw of the character's velocity direction sets which way the particle
                // points.
                float DegreeToRotate = Quaternion.LookRotation(Character.velocity).eulerAngles.y;
                // The X of 90 lays the particle flat, and one particle is emitted per step.
                p1.Emit(new ParticleSystem.EmitParams
                {
                    rotation3D = new Vector3(90, DegreeToRotate, 0)
                }, 1);
            }

            if (BushSoundEnable)
            {
                // The int overload of Random.Range excludes its maximum, so the index stays within
                // the array.
                footstepAudio.clip = bushclips[Random.Range(0, bushclips.Length)];
            }
            else
                footstepAudio.clip = clips[Random.Range(0, clips.Length)];
            footstepAudio.Play();
            
        }
        else if(Type == SceneType.BoyRoom)
        {
            footstepAudio.clip = clips[Random.Range(0, clips.Length)];
            footstepAudio.Play();
        }
    }

    private void Activate()
    {
        Active = true;
    }

}
