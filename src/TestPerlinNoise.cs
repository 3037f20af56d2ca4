/*
 * Builds a random two-valued map from Perlin noise. Each CalcNoise call takes a new noise origin
 * and biases every sample by its row. The sample is then thresholded against sandAmount into
 * levelData, giving 1 below it and 0 otherwise. When draw is set, the same values are shown as a
 * black and white texture on this object's material.
 */
using UnityEngine;

public class TestPerlinNoise : MonoBehaviour
{
    public int pixWidth = 128;
    public int pixHeight = 128;
    public float xOrg = 1.2f;
    public float yOrg = 0.34f;
    public float scale = 11f;

    public float sandAmount = 0.6f;

    public float startAreaHeight = 0.3f;
    public float startAreaStrength = 1f;

    public float endAreaHeight = 0.5f;
    public float endAreaStrength = 0.5f;

    private Texture2D noiseTex;
    private Color[] pix;
    public int[,] levelData;

    public bool draw = true;

    void Start()
    {
        // CalcNoise reads noiseTex and levelData, so Start must have run before it is called.
        noiseTex = new Texture2D(pixWidth, pixHeight);
        levelData = new int[pixHeight, pixWidth];
        if (draw)
        {
            pix = new Color[noiseTex.width * noiseTex.height];
            renderer.material.mainTexture = noiseTex;
        }
    }

    public void CalcNoise()
    {
        // The end area covers the last endAreaHeight fraction of rows, so it begins at row
        // pixHeight * (1 - endAreaHeight).
        float endAreaH = 1 - endAreaHeight;

        // For each pixel in the texture...
        xOrg = Random.Range(1f, 100f);
        yOrg = Random.Range(1f, 100f);

        float y = 0.0f;
        int cntY = 0;
        while (y < noiseTex.height)
        {
            float x = 0.0f;
            int cntX = 0;
            while (x < noiseTex.width)
            {
                float xCoord = xOrg + x / noiseTex.width * scale;
                float yCoord = yOrg + y / noiseTex.height * scale;

                float sample = Mathf.PerlinNoise(xCoord, yCoord);
                if (y <= pixHeight * startAreaHeight)
                {
                    // Rows up to startAreaHeight get a negative ramp that favours 1. With 128 rows
                    // and 0.3, the cut is at row 38.4, and row 0 gets 1 * (0 - 38.4) / 89.6 ≈
                    // -0.43, fading to about 0 at the cut.
                    sample += startAreaStrength * (y - (pixHeight * startAreaHeight)) / (pixHeight - (pixHeight * startAreaHeight));
                }
                if (y >= pixHeight * endAreaH)
                {
                    // Rows from the end area upward get a positive ramp that favours 0. With 0.5,
                    // it starts at row 64 and reaches 0.5 * 63 / 64 ≈ 0.49 at row 127.
                    sample += endAreaStrength * (y - (pixHeight * endAreaH)) / (pixHeight - (pixHeight * endAreaH));
                }
                if (sample < sandAmount)
                {
                    sample = 1;
                }
                else
                {
                    sample = 0;
                }

                // levelData is indexed [row, column].
                levelData[cntY, cntX] = (int)sample;

                if (draw)
                {
                    pix[(int)(y * noiseTex.width + x)] = new Color(sample, sample, sample);
                }
                x++;
                cntX++;
            }
            y++;
            cntY++;
        }

        if (draw)
        {
            // Copy the pixel data to the texture and load it into the GPU.
            noiseTex.SetPixels(pix);
            noiseTex.Apply();
        }
    }
}
