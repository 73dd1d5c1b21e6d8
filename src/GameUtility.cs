using System.Collections;
using UnityEngine;

/// <summary>
/// Shared input switch, math and coroutines; callers run the coroutines with StartCoroutine.
/// </summary>
public static class GameUtility
{
    // Off until a scene allows input.
    public static bool AllowUserInput = false;

    public static float Remap(float value, float from1, float to1, float from2, float to2)
    {
        return from2 + (value - from1) * (to2 - from2) / (to1 - from1);
    }

    public static IEnumerator StopUserInputForTime(float time)
    {
        AllowUserInput = false;
        yield return new WaitForSeconds(time);
        AllowUserInput = true;
    }

    /// <summary>
    /// Turns the character about Y toward the target until it is within a degree of facing it.
    /// </summary>
    public static IEnumerator LookAtInteraction(GameObject target, float speed, GameObject character)
    {
        while (true)
        {
            Vector3 direction = target.transform.position - character.transform.position;
            direction.y = 0f;
            Quaternion goal = Quaternion.LookRotation(direction);
            if (Quaternion.Angle(character.transform.rotation, goal) < 1f)
            {
                yield break;
            }
            character.transform.rotation = Quaternion.Slerp(character.transform.rotation, goal, speed * Time.deltaTime);
            yield return null;
        }
    }

    public static IEnumerator GraduallyAppearOneLightInChildren(GameObject obj, float damping, float intensity)
    {
        return AppearLights(new Light[] { obj.GetComponentInChildren<Light>(true) }, damping, intensity);
    }

    public static IEnumerator GraduallyAppearAllLightsInChildren(GameObject obj, float damping, float intensity)
    {
        return AppearLights(obj.GetComponentsInChildren<Light>(true), damping, intensity);
    }

    public static IEnumerator GraduallyDisappearOneLightInChildren(GameObject obj, float damping)
    {
        return DisappearLight(obj, damping, true);
    }

    public static IEnumerator GraduallyDisappearOneLightInChildrenNocheck(GameObject obj, float damping)
    {
        return DisappearLight(obj, damping, false);
    }

    static IEnumerator AppearLights(Light[] lights, float damping, float intensity)
    {
        // The lerp factor grows by damping per second, so the fade takes 1/damping seconds.
        float time = 0f;
        while (time < 1f)
        {
            time += Time.deltaTime * damping;
            foreach (Light light in lights)
            {
                light.intensity = Mathf.Lerp(0f, intensity, time);
            }
            yield return null;
        }
    }

    static IEnumerator DisappearLight(GameObject obj, float damping, bool check)
    {
        Light light = obj.GetComponentInChildren<Light>(true);
        float start = light.intensity;
        float time = 0f;
        while (time < 1f)
        {
            // The checked fade ends early once the light or its object is destroyed.
            if (check && (!light || !obj))
            {
                yield break;
            }
            time += Time.deltaTime * damping;
            light.intensity = Mathf.Lerp(start, 0f, time);
            yield return null;
        }
    }
}
