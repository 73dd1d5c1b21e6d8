/*
 * Drives one character through the scripted steps in Logs, one entry at a time. StartAnimation
 * applies the current entry: it sets animator triggers or a bool, steers the NavMeshAgent,
 * prepares a turn or calls a custom IEndingAnimation, and plays the entry's clip. StopAnimation
 * then zeroes the blend values, halts the agent and, after the entry's Delay, starts the next
 * entry. Between the two calls, Update animates walks and turns. IsCompleted becomes true after
 * the last entry's Delay, so another script can poll it.
 */
using UnityEngine;
using UnityEngine.AI;

public class EndingAnimator : MonoBehaviour
{    
    public enum AnimationType 
    {
        None,
        Walk,
        Turn,
        DoorOpen,
        Suprise,
        Sit,
        GirlBookDig,
        BoyKneelDown,
        BoyPickupBook,
        Custom
    }

    [System.Serializable]
    public struct AnimationLog 
    {
        public float Duration;
        public AnimationType Type;
        public float Delay;
        public GameObject TargetDestination;
        public GameObject CustomGO;
        public float walkSpeed;
        public string CustomAnim;
        public AudioClip Clip;
        public float AudioDelay;
    };
    
    public Animator TargetAnimator;
    public float distCheckThreshold = 0.1f;
    public NavMeshAgent Agent;
    public AudioSource AudioSrc;
    [HideInInspector]
    public bool IsCompleted;

    private int CurrentLogIndex;

    public float InitialDelay;
    public float AnimForwardValue;
    public float AnimTurnValue;
    public Quaternion CurrentTargetRotation;
    public Quaternion CurrentStartRotation;

    float turnTime = 0f;

    public AnimationLog[] Logs;
    AnimationType currAnimationType;

    void StartAnimation()
    {
        // This is reached only when Logs is empty at Start, because StopAnimation never schedules
        // StartAnimation past the last entry.
        if(CurrentLogIndex >= Logs.Length) 
        {
            IsCompleted = true;
            currAnimationType = AnimationType.None;
            return;
        }

        if(AudioSrc) 
        {
            AudioSrc.clip = Logs[CurrentLogIndex].Clip;
            AudioSrc.PlayDelayed(Logs[CurrentLogIndex].AudioDelay);
        }

        currAnimationType = Logs[CurrentLogIndex].Type;
        // A walk with an agent ends in Update when the agent arrives, not on a timer.
        if(currAnimationType == AnimationType.Walk) 
        {
            AnimForwardValue = 0f;
            if (Agent)
            {
                Agent.speed = Logs[CurrentLogIndex].walkSpeed;
                Agent.isStopped = false;
                Agent.SetDestination(Logs[CurrentLogIndex].TargetDestination.transform.position);
            }
            else 
            {
                // Without an agent, a walk lasts exactly its Duration.
                Invoke("StopAnimation", Logs[CurrentLogIndex].Duration);
            }
            
        }
        else if(currAnimationType == AnimationType.Suprise) 
        {
            TargetAnimator.SetTrigger("React");
        }
        else if(currAnimationType == AnimationType.DoorOpen) 
        {
            TargetAnimator.SetTrigger("DoorOpen");
        }
        else if(currAnimationType == AnimationType.GirlBookDig) 
        {
            TargetAnimator.SetTrigger("Girl_BookDig");
            Agent.isStopped = false;
            Agent.enabled = false;
            // The agent is disabled before the model is lowered, so the agent does not hold it at
            // navmesh height.
            LeanTween.moveY(TargetAnimator.gameObject, -0.9f, 0.4f).setDelay(2f);
        }
        else if(currAnimationType == AnimationType.BoyKneelDown)
        {
            TargetAnimator.SetTrigger("Boy_KneelDown");
            Agent.isStopped = false;
            Agent.enabled = false;
            LeanTween.moveY(TargetAnimator.gameObject, -1.68f, 0.4f).setDelay(4f);

        }
        else if (currAnimationType == AnimationType.BoyPickupBook)
        {
            TargetAnimator.SetTrigger("Boy_PickupBook");
        }
        else if (currAnimationType == AnimationType.Turn)
        {
            turnTime = 0f;
            AnimTurnValue = 0f;
            if (Agent)
            {
                Agent.speed = 0f;
                Agent.isStopped = false;
            }
            Vector3 vec = Logs[CurrentLogIndex].TargetDestination.transform.position - TargetAnimator.transform.position;
            CurrentStartRotation = TargetAnimator.transform.rotation;
            // Turn captures its start and target rotations once; Update interpolates between them
            // over Duration.
            CurrentTargetRotation = Quaternion.LookRotation(vec);
        }
        else if (currAnimationType == AnimationType.Sit) 
        {
            TargetAnimator.SetBool("Sit", true);
        }
        else if(currAnimationType == AnimationType.Custom) 
        {
            Logs[CurrentLogIndex].CustomGO.GetComponent<IEndingAnimation>().AnimationOn(Logs[CurrentLogIndex].CustomAnim);
        }

        // Every step except Walk ends after its Duration.
        if(currAnimationType != AnimationType.Walk)
            Invoke("StopAnimation", Logs[CurrentLogIndex].Duration);
    }

    void StopAnimation() 
    {
        StopTransition();
        currAnimationType = AnimationType.None;

        if (Agent && Agent.enabled)
        {
            Agent.isStopped = true;
            Agent.speed = 0f;
            Agent.SetDestination(Agent.transform.position);
        }

        if(Logs.Length > CurrentLogIndex + 1) 
        {
            // Invoke only schedules the next start, and the index is advanced right away, so the
            // start reads the next entry. For example, with 3 logs at index 1, 3 > 2 holds and the
            // index becomes 2; at index 2 the check fails and SetComplete follows.
            Invoke("StartAnimation", Logs[CurrentLogIndex].Delay);
            CurrentLogIndex++;
        }
        else 
        {
            Invoke("SetComplete", Logs[CurrentLogIndex].Delay);
        }
    }

    void SetComplete() 
    {
        IsCompleted = true;
    }

    void StopTransition() 
    {
        AnimTurnValue = 0f;
        AnimForwardValue = 0f;

        // Both blend values are 0 at this point, so both parameters are cleared.
        TargetAnimator.SetFloat("Forward", AnimTurnValue);
        TargetAnimator.SetFloat("Turn", AnimForwardValue);
    }

    // Start is called before the first frame update
    void Start()
    {
        Invoke("StartAnimation", InitialDelay);
    }

    // Update is called once per frame
    void Update()
    {
        if (currAnimationType == AnimationType.None) 
        {
            return;
        }

        if(currAnimationType == AnimationType.Walk) 
        {
            AnimForwardValue += Time.deltaTime;
            // The value grows by 1 per second and is capped at 0.5, so it peaks after half a
            // second; the animator damps toward it over 0.1 s.
            AnimForwardValue = Mathf.Clamp(AnimForwardValue, 0f, 0.5f);
            TargetAnimator.SetFloat("Forward", AnimForwardValue, 0.1f, Time.deltaTime);

            if (Agent)
            {
                float distance = Vector3.Distance(Agent.transform.position, Logs[CurrentLogIndex].TargetDestination.transform.position);
                // Arrival is measured against the entry's destination, so with the default 0.1 the
                // agent must get within 10 cm.
                if (distance < distCheckThreshold)
                {
                    StopAnimation();
                }
            }
        }
        else if(currAnimationType == AnimationType.Turn) 
        {
            turnTime += Time.deltaTime;
            AnimTurnValue += Time.deltaTime;
            TargetAnimator.SetFloat("Turn", AnimTurnValue, 0.1f, Time.deltaTime);
            // The fraction turnTime / Duration reaches 1 at the end of the step. With a Duration
            // of 2, the character is halfway round after 1 s, and Slerp clamps the fraction so the
            // character holds the target rotation until StopAnimation.
            TargetAnimator.transform.rotation = Quaternion.Slerp(CurrentStartRotation, CurrentTargetRotation, turnTime / Logs[CurrentLogIndex].Duration);
        }
    }
}
