/*
 * Plays a random shared animal clip on this object's AudioSource every 10 to 20 seconds, beginning
 * 10 seconds after Start.
 */
using UnityEngine;

public class AnimalSound : MonoBehaviourHelper
{
    AudioSource AnimalSoundObj;
    int AnimalSoundCount;
	void Start ()
	{
	    Invoke("CreateNextAnimalSound", 10);
	    AnimalSoundObj = GetComponent<AudioSource>();

	    AnimalSoundCount = GlobalAudioManager.AnimalSounds.Length;
	}

    void CreateNextAnimalSound()
    {
        // Returning here skips the next Invoke, so the chain stops until RestartAnimaSound
        // schedules it again.
        if (GlobalGameState.CurrentEventStage)
            return;

        AnimalSoundObj.clip = GlobalAudioManager.AnimalSounds[UnityEngine.Random.Range (0, AnimalSoundCount)];
        AnimalSoundObj.Play();
        
        float animalSoundTime = UnityEngine.Random.Range(10f, 20f);
        Invoke("CreateNextAnimalSound", animalSoundTime);
    }

    public void RestartAnimaSound()
    {
        Invoke("CreateNextAnimalSound", 10);
    }
}
