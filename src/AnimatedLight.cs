/*
 * Scales the attached light's intensity by a curve sampled over a looping timer. The intensity the
 * light has in Start is the full-scale value.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
[System.Serializable]
public class AnimatedLight : MonoBehaviour {
	public float time { get; set; }
	private Light light;
	private float startIntensity;
	
	public float duration = 1.0f;
	public AnimationCurve intensityOverLifetime = new AnimationCurve(
		new Keyframe(0, 0),
		new Keyframe(0.5f, 1),
		new Keyframe(1, 0));
	
	void Awake() {
		light = GetComponent<Light>();
	}
	
	// Use this for initialization
	void Start () {
		startIntensity = light.intensity;
		light.intensity = startIntensity * intensityOverLifetime.Evaluate(0);
	}
	
	// Update is called once per frame
	void Update () {
		// Once the timer passes duration it wraps to 0, so the curve repeats. With duration 1 and
		// time 0.5, the default curve gives 1 and so the full start intensity.
		if (time < duration) {
			time += Time.deltaTime;
			if (time > duration) {
				time = 0;
			}
		}
		
		if (time <= duration) {
			float curPoint = time / duration;
			light.intensity = startIntensity * intensityOverLifetime.Evaluate(curPoint);
		}
	}
}
