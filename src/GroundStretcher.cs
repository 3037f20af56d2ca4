using UnityEngine;

/// <summary>
/// Sizes, centers and tiles the ground object to fit the level dimensions from LevelCreator.
/// </summary>
public class GroundStretcher : MonoBehaviour {
	
	public LevelCreator lc;
    /// <summary>
    /// Higher number, less tiling
    /// </summary>
    public float tilingScale;
	
	void Start () 
	{
        transform.localScale = new Vector3(LevelCreator._level_x_size / 2f, LevelCreator._level_y_size / 2f,1);
        // Example: a 20 by 10 level gives scale (10, 5) and position (4.75, -2.25).
        transform.position = new Vector3((LevelCreator._level_x_size / 4f) - 0.25f, -(LevelCreator._level_y_size / 4f) + 0.25f,transform.position.z);
	    // Example: level width 40 with tilingScale 8 repeats the texture five times across.
	    renderer.material.mainTextureScale  = new Vector2(LevelCreator._level_x_size / tilingScale, LevelCreator._level_y_size / tilingScale);
	}
}
