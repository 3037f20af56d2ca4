/*
 * Paints a greyscale terrain map in three passes over shared pix and levelData buffers, each pass
 * taking a fresh random Perlin origin. CalcNoise first sets every cell to emptyColor or sandColor.
 * CalcNoise2 then overwrites cells whose biased noise exceeds sandAmount with rockColor, and
 * CalcNoise3 overwrites cells whose noise falls below pitAmount with pitColor. Later passes only
 * overwrite, so the order empty, rock, pit decides which value remains, and each pass uploads the
 * texture again. Start must run first to allocate the buffers.
 */
using UnityEngine;

public class TestPerlinNoiseNew : MonoBehaviour
{
    float xOrg;
    float yOrg;

    /// <summary>
    /// pitColor and pitAreaHeight are never assigned in this class, so both stay 0. Pit cells store
    /// 0, and the pit ramp covers only row 0, where it adds 0.
    /// </summary>
    float pitColor;
    float pitAreaHeight;

    private Texture2D noiseTex;
    private Color[] pix;
    private float[,] levelData;

    private int pixWidth = 128;
    private int pixHeight = 128;
    private float scale = 11f;

    private float sandColor = 0.8f;
    private float sandAmount = 0.6f;
    private float sandAreaHeight = 0.3f;
    private float sandAreaStrength = 1f;

    private float rockColor = 0.4f;
    private float rockAreaHeight = 0.5f;
    private float rockAreaStrength = 0.5f;

    private float emptyColor = 1f;
    private float emptyAmount = 0.3f;
    private float emptyAreaHeight = 0.25f;
    private float emptyAreaStrength = 1f;

    private float pitAmount = 0.2f;
    private float pitAreaStrength = 1f;

    void Start()
    {
        noiseTex = new Texture2D(pixWidth, pixHeight);
        pix = new Color[noiseTex.width * noiseTex.height];
        renderer.material.mainTexture = noiseTex;

        levelData = new float[pixWidth, pixHeight];
    }

    public void CalcNoise()
    {
        xOrg = Random.Range(1f, 100f);
        yOrg = Random.Range(1f, 100f);

        // Empty
        float y = 0.0f;
        int cntY = 0;
        while (y < noiseTex.height)
        {
            float x = 0.0f;
            int cntX = 0;
            while (x < noiseTex.width)
            {
                // The 0.75 and 1.5 factors lower the x frequency and raise the y frequency
                // relative to scale, so shapes stretch along x.
                float xCoord = xOrg + x / noiseTex.width * scale * 0.75f;
                float yCoord = yOrg + y / noiseTex.height * scale * 1.5f;

                float sample = Mathf.PerlinNoise(xCoord, yCoord);
                // Rows up to emptyAreaHeight get a negative ramp that favours empty cells: the cut
                // is row 32 of 128, and row 0 gets 1 * -32 / 96 ≈ -0.33.
                if (y <= pixHeight * emptyAreaHeight)
                {
                    sample += emptyAreaStrength * (y - (pixHeight * emptyAreaHeight)) / (pixHeight - (pixHeight * emptyAreaHeight));
                }
                if (sample < emptyAmount)
                {
                    sample = emptyColor;
                }
                else
                {
                    sample = sandColor;
                }

                // levelData stores the grey value itself, so the map and the texture hold
                // identical numbers.
                levelData[cntY, cntX] = sample;

                pix[(int)(y * noiseTex.width + x)] = new Color(sample, sample, sample);
                x++;
                cntX++;
            }
            y++;
            cntY++;
        }

        // Copy the pixel data to the texture and load it into the GPU.
        noiseTex.SetPixels(pix);
        noiseTex.Apply();

        // Rock
        CalcNoise2();
        // Pits run last, so a pit cell replaces rock or sand at that spot.
        CalcNoise3();
    }

    void CalcNoise2()
    {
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
                // Low rows are pushed down and rows from rockAreaHeight upward are pushed up, so
                // rock gathers in the higher rows. At row 127, the ramp adds 0.5 * 63 / 64 ≈ 0.49,
                // which turns a raw 0.2 into 0.69, above 0.6.
                if (y <= pixHeight * sandAreaHeight)
                {
                    sample += sandAreaStrength * (y - (pixHeight * sandAreaHeight)) / (pixHeight - (pixHeight * sandAreaHeight));
                }
                if (y >= pixHeight * rockAreaHeight)
                {
                    sample += rockAreaStrength * (y - (pixHeight * rockAreaHeight)) / (pixHeight - (pixHeight * rockAreaHeight));
                }
                // Cells not above sandAmount keep whatever the first pass wrote.
                if (sample > sandAmount)
                {
                    sample = rockColor;

                    levelData[cntY, cntX] = sample;

                    pix[(int)(y * noiseTex.width + x)] = new Color(sample, sample, sample);
                }

                x++;
                cntX++;
            }
            y++;
            cntY++;
        }

        // Copy the pixel data to the texture and load it into the GPU.
        noiseTex.SetPixels(pix);
        noiseTex.Apply();
    }

    void CalcNoise3()
    {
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
                // These factors are lower than the first pass's, which gives larger, smoother pit
                // shapes.
                float xCoord = xOrg + x / noiseTex.width * scale * 0.5f;
                float yCoord = yOrg + y / noiseTex.height * scale * 0.75f;

                float sample = Mathf.PerlinNoise(xCoord, yCoord);
                if (y <= pixHeight * pitAreaHeight)
                {
                    sample += pitAreaStrength * (y - (pixHeight * pitAreaHeight)) / (pixHeight - (pixHeight * pitAreaHeight));
                }
                // Only samples below pitAmount become pits; every other cell is left unchanged.
                if (sample < pitAmount)
                {
                    sample = pitColor;

                    levelData[cntY, cntX] = sample;

                    pix[(int)(y * noiseTex.width + x)] = new Color(sample, sample, sample);
                }

                x++;
                cntX++;
            }
            y++;
            cntY++;
        }

        // Copy the pixel data to the texture and load it into the GPU.
        noiseTex.SetPixels(pix);
        noiseTex.Apply();
    }
}
