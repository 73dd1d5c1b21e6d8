/*
 * Fills a texture with a grayscale Perlin noise pattern every frame and shows it as the main
 * texture of this object's renderer material.
 */
using UnityEngine;

public class ExampleClass : MonoBehaviour {

    public int pixWidth;
    public int pixHeight;
    public float xOrg;
    public float yOrg;
    public float scale = 1.0F;
    private Texture2D noiseTex;
    private Color[] pix;
    private Renderer rend;

    // Use this for initialization
    void Start () {
        rend = GetComponent<Renderer>();
        noiseTex = new Texture2D(pixWidth, pixHeight);
        // Holds one color per texel, row by row, and is reused by each CalcNoise pass.
        pix = new Color[noiseTex.width * noiseTex.height];

        rend.material.mainTexture = noiseTex;
    }
   
    void CalcNoise()
    {
        for (float y = 0.0F; y < noiseTex.height; y++)
        {
            for (float x = 0.0F; x < noiseTex.width; x++)
            {
                // Maps x across the texture onto xOrg to xOrg+scale; for example, width 100, scale
                // 1 and x 50 give xOrg+0.5.
                float xCoord = xOrg + x / noiseTex.width * scale;
                float yCoord = yOrg + y / noiseTex.height * scale;
                float sample = Mathf.PerlinNoise(xCoord, yCoord);
                pix[(int)y * noiseTex.width + (int)x] = new Color(sample, sample, sample);
            }
        }
        noiseTex.SetPixels(pix);
        noiseTex.Apply();
    }
	// Update is called once per frame
	void Update () {
        CalcNoise();
    }
}
