/*
 * On Start, shows image2 and hides image1 when GameData.Instance.GetEndingA() is at least 1, and
 * the reverse otherwise, by setting each image's alpha to 1 or 0.
 */
using UnityEngine;

using UnityEngine.UI;

public class Ending2Hint : MonoBehaviourHelper
{


    public Image image1;
    public Image image2;

    // Start is called before the first frame update
    void Start()
    {
        if( GameData.Instance.GetEndingA() >= 1)
        {
            // Color is a struct, so it is copied, changed and assigned back; only alpha changes.
            Color color = image1.color;
            color.a = 0;
            image1.color = color;

            Color color2 = image2.color;
            color2.a = 1;
            image2.color = color2;
        }
        else
        {
            Color color = image1.color;
            color.a = 1;
            image1.color = color;

            Color color2 = image2.color;
            color2.a = 0;
            image2.color = color2;
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
