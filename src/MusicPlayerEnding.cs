/*
 * Keeps a single ending music player alive across scene loads: the first instance is kept, and
 * later copies destroy their own object. StopGradually fades the source volume from 1 to 0 over 2
 * s without stopping playback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class MusicPlayerEnding : MonoBehaviour
{
    private static MusicPlayerEnding _instance;

    private AudioSource source;
    
    void Awake()
    {
        if (_instance == null) 
        {
            _instance = this;
        }
        else 
        {
            Destroy(gameObject); 
        }
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        if (!source)
        {
            source = GetComponent<AudioSource>();
        }
    }

    void Update()
    {
        
    }

    public void StopGradually() 
    {
        LeanTween.value(gameObject, (float value) => 
        {
            source.volume = value;
        }, 1f, 0f, 2f);
    }

    public void Play() 
    {
        // The source is fetched here as well, so Play works even if it is called before Start.
        if (!source)
        {
            source = GetComponent<AudioSource>();
        }
        source.Play();
    }
}
