/*
 * Sizes the background in Start. It compares the two level sizes on lc, then uses the static
 * LevelCreator size of the larger axis (y when they are equal) for a square scale, a position
 * offset and the texture tiling.
 */
using UnityEngine;

public class BackgroundStretcher : MonoBehaviour {

    public LevelCreator lc;
    public float tilingScale;
    void Start () {
        if (lc._level_size_x > lc._level_size_y) {
            transform.localScale = new Vector3(LevelCreator._level_x_size, LevelCreator._level_x_size, 1f);
            // With size 40 the quad becomes 40 by 40 and moves to (10, -10), keeping its own z.
            transform.position = new Vector3(LevelCreator._level_x_size / 4f, -LevelCreator._level_x_size / 4f, transform.position.z);
            // With size 40 and tilingScale 4, the texture repeats 10 times on each axis.
            renderer.material.mainTextureScale = new Vector2(LevelCreator._level_x_size / tilingScale, LevelCreator._level_x_size / tilingScale);
        } else {
            transform.localScale = new Vector3(LevelCreator._level_y_size, LevelCreator._level_y_size, 1f);
            transform.position = new Vector3(LevelCreator._level_y_size / 4f, -LevelCreator._level_y_size / 4f, transform.position.z);
            renderer.material.mainTextureScale = new Vector2(LevelCreator._level_y_size / tilingScale, LevelCreator._level_y_size / tilingScale);
        }
    }
}
