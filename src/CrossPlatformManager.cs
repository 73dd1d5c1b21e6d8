/*
 * Sets up the scene for mobile at start. It caps the frame rate at 30 and picks a fullscreen
 * resolution from the saved graphics setting, using setting 0 when no GameData instance exists. It
 * then turns on the mobile objects, strips any ParticleSystem from the standalone objects and
 * turns those off.
 */
using UnityEngine.UI;
using UnityEngine;

public class CrossPlatformManager : MonoBehaviour
{
	public GameObject[] MobileObjects;
	public GameObject[] StandAloneObjects;

	public void SetScreenQuality(int setting)
	{
		int ResX = 1680;
		if(setting==0)
		{
			ResX = 1440;
		}
		else if(setting==1)
		{
			ResX = 720;
		}
		else if(setting==2)
		{
			ResX = 1920;
		}
		float preSetRatio = (float)Screen.height/(float)Screen.width;
		int ResY = Mathf.CeilToInt((float)ResX*preSetRatio);
		Screen.SetResolution(ResX, ResY, true);		
	}
	public void SetMobileScreenQuality(int setting)
	{
		// Any setting other than 0, 1 or 2 keeps this width of 920.
		int ResX = 920;
		if(setting==0)
		{
			ResX = 920;
		}
		else if(setting==1)
		{
			ResX = 720;
		}
		else if(setting==2)
		{
			ResX = 1440;
		}
		float preSetRatio = (float)Screen.height/(float)Screen.width;
		// Height keeps the current aspect ratio, rounded up. For example, setting 0 on a 1920x1080
		// screen gives a ratio of 0.5625, and 920*0.5625 = 517.5, so the resolution becomes
		// 920x518.
		int ResY = Mathf.CeilToInt((float)ResX*preSetRatio);
		Screen.SetResolution(ResX, ResY, true);		
	}

	void Start()
	{
		Application.targetFrameRate = 30;
		if(GameData.Instance)
		{
			SetMobileScreenQuality(GameData.Instance.GetGraphicsSetting());
		}
		else
		{
			SetMobileScreenQuality(0);
		}
		foreach(GameObject m in MobileObjects)
		{
			if(m)
			{
				m.SetActive(true);
			}
		}
		foreach(GameObject m in StandAloneObjects)
		{
			if(m)
			{
				ParticleSystem component = m.GetComponent<ParticleSystem>();
				if(component)
				{
					Destroy(component);
				}
				m.SetActive(false);
			}
		}
	}
}
