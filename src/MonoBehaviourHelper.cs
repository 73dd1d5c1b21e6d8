/*
 * Gives scripts lazily cached access to scene-wide objects. Each property checks its backing field
 * and, when it is null, finds the object either by type with FindObjectOfType or by a fixed
 * GameObject name plus GetComponent, then keeps the result. Unity's null check is also true for
 * destroyed objects, so a destroyed reference is looked up again on the next access. Every
 * subclass instance holds its own cache. GlobalPuzzleHintStory is the one property that is not
 * cached.
 */
using UnityEngine;
using PaperPlaneTools;

public class MonoBehaviourHelper : MonoBehaviour
{
    /// <summary>
    /// Per-instance backing fields. A null field means the next access searches the scene.
    /// </summary>
    private GameStateLastPuzzle _gameStateLastPuzzle;
    private GameState _gameState;
    private ThirdPersonCharacter _gameCharacter;
    private CameraFollow _camera;
    private SpecialEvent _specialEvent;
    private GhostMovement _ghostGirl;
    private EventData _puzzleData;
    private GroundGenerator _groundGenerator;
    private AudioManager _audioManager;
    private PuzzleHint _puzzleHintRestroom;
    private PoolManager _puzzlePoolManager;
    private LocalizationTool _localizationTool;
    private Light _globalLight;
    private RateBoxPrefabScript _globalRate;

    public GameStateLastPuzzle GlobalGameStateLastPuzzle
    {
        get
        {
            if (_gameStateLastPuzzle == null)
            {
                // FindObjectOfType returns the first active object of the type or null. A null
                // result is not cached, so the search repeats until the object exists.
                _gameStateLastPuzzle = FindObjectOfType<GameStateLastPuzzle>();
            }
            return _gameStateLastPuzzle;
        }
    }

    public GameState GlobalGameState
    {
        get
        {
            if (_gameState == null)
            {
                _gameState = FindObjectOfType<GameState>();
            }
            return _gameState;
        }
    }

    public ThirdPersonCharacter GlobalGameCharacter
    {
        get
        {
            if (_gameCharacter == null)
            {
                _gameCharacter = FindObjectOfType<ThirdPersonCharacter>();
            }
            return _gameCharacter;
        }
    }

    public CameraFollow GlobalCamera
    {
        get
        {
            if (_camera == null)
            {
                _camera = FindObjectOfType<CameraFollow>();
            }
            return _camera;
        }
    }

    public SpecialEvent GlobalEnergyManager
    {
        get
        {
            if (_specialEvent == null)
            {
                _specialEvent = FindObjectOfType<SpecialEvent>();
            }
            return _specialEvent;
        }
    }

    public GhostMovement GlobalGhostGirl
    {
        get
        {
            if (_ghostGirl == null)
            {
                _ghostGirl = FindObjectOfType<GhostMovement>();
            }
            return _ghostGirl;
        }
    }

    public EventData GlobalPuzzleData
    {
        get
        {
            if (_puzzleData == null)
            {
                // Requires an active GameObject named "PuzzleData" that carries an EventData
                // component. "PuzzlePool" and "GlobalLight" below follow the same rule.
                _puzzleData = GameObject.Find("PuzzleData").GetComponent<EventData>();
            }
            return _puzzleData;
        }
    }

    public GroundGenerator GlobalGroundGenerator
    {
        get
        {
            if (_groundGenerator == null)
            {
                _groundGenerator = FindObjectOfType<GroundGenerator>();
            }
            return _groundGenerator;
        }
    }

    public AudioManager GlobalAudioManager
    {
        get
        {
            if (_audioManager == null)
            {
                _audioManager = FindObjectOfType<AudioManager>();
            }
            return _audioManager;
        }
    }

    public PuzzleHint GlobalPuzzleHintRestroom
    {
        get
        {
            if (_puzzleHintRestroom == null)
            {
                GameObject PuzzleHintRestRoom = GameObject.Find("Hint_RestRoom");
                // The restroom hint is optional. When it is absent, the property returns null and
                // searches again on every access.
                if (PuzzleHintRestRoom)
                {
                    _puzzleHintRestroom = PuzzleHintRestRoom.GetComponent<PuzzleHint>();
                }
            }
            return _puzzleHintRestroom;
        }
    }

    public GameObject[] GlobalPuzzleHintStory
    {
        get
        {
            // Searches the scene on every call and returns a fresh array of active objects tagged
            // "HintStory", empty when there are none.
            return GameObject.FindGameObjectsWithTag("HintStory");
        }
    }

    public PoolManager GlobalPuzzlePoolManager
    {
        get
        {
            if (_puzzlePoolManager == null)
            {
                _puzzlePoolManager = GameObject.Find("PuzzlePool").GetComponent<PoolManager>();
            }
            return _puzzlePoolManager;
        }
    }

    public LocalizationTool GlobalLocalizationTool
    {
        get
        {
            if (_localizationTool == null)
            {
                _localizationTool = FindObjectOfType<LocalizationTool>();
            }
            return _localizationTool;
        }
    }

    public Light GlobalLight
    {
        get
        {
            if (_globalLight == null)
            {
                _globalLight = GameObject.Find("GlobalLight").GetComponent<Light>();
            }
            return _globalLight;
        }
    }

    public RateBoxPrefabScript GlobalRate
    {
        get
        {
            if (_globalRate == null)
            {
                _globalRate = FindObjectOfType<RateBoxPrefabScript>();
            }
            return _globalRate;
        }
    }
}
