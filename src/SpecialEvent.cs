using UnityEngine;

/// <summary>
/// The energy manager: sets the global light for each phase of the journey.
/// </summary>
public class SpecialEvent : MonoBehaviourHelper
{
    public float JourneyLightIntensity = 1f;
    public float EventDistLightIntensity = 0.7f;
    public float RainLightIntensity = 0.3f;

    public void ApplyJourneyVariables()
    {
        GlobalLight.intensity = JourneyLightIntensity;
    }

    public void ApplyEventDistVariables()
    {
        GlobalLight.intensity = EventDistLightIntensity;
    }

    public void ApplyRainVariables()
    {
        GlobalLight.intensity = RainLightIntensity;
    }
}
