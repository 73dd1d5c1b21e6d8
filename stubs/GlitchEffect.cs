// Stand-in for the GlitchEffect camera image effect: a Behaviour switched on and off; nothing is drawn.
using UnityEngine;

public class GlitchEffect : MonoBehaviour { }
