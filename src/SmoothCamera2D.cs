/*
 * Eases an orthographic camera toward the object named player, clamps it inside the level bounds
 * read from lc, and draws it at a whole-pixel position. Start registers with GameManager, sets a
 * pixel-exact zoom and centres on player 1's start. AdjustCamera must have run before LateUpdate,
 * because the snapping divides by unitsPerPixel.
 */
using UnityEngine;

public class SmoothCamera2D : MonoBehaviour
{
    public Transform target;
    public float dampTime = 0.15f;
    public float unitsPerPixel;
    public Vector3 realPosition;

    public float edgeRadius;

    public LevelCreator lc;

    void Start()
    {
        GameManager.instance.camScript = this;
        target = GameObject.Find("player").GetComponent<Transform>();
        AdjustCamera();
        // Center on players start position initially
        var newX = Camera.main.transform.GetComponent<LevelCreator>()._player1StartPosX / 2f + 1f;
        var newY = Camera.main.transform.GetComponent<LevelCreator>()._player1StartPosY / 2f + 1f;
        transform.position = new Vector3(newX, -newY, transform.position.z);
        realPosition = transform.position;
    }

    public void AdjustCamera()
    {
        // Snap zoom size to pixels
        float pixelScale = Screen.height / Camera.main.orthographicSize / 4;
        // Rounding makes each world unit a whole number of screen pixels: height 720 and size 5
        // give 720 / 5 / 4 = 36, so the size stays 720 / 4 / 36 = 5 and unitsPerPixel is 10 / 720.
        // Screen.height / 4 on the next line is integer division.
        pixelScale = Mathf.Round(pixelScale);
        Camera.main.orthographicSize = Screen.height / 4 / pixelScale;
        // Calculate unitsPerPixel
        unitsPerPixel = Camera.main.orthographicSize * 2 / Screen.height;
    }

    void OnLevelWasLoaded(int level)
    {
        if (level == 1)
        {
            realPosition = transform.position;
        }
        else if (level == 0)  // Title scene
        {
            Destroy(this.gameObject);
        }
    }

    void LateUpdate()
    {
        if (target)
        {
            // Restores the clamped, unsnapped position from the previous frame, so pixel rounding
            // never feeds into the easing; realPosition is updated again before snapping.
            transform.position = new Vector3(realPosition.x, realPosition.y, realPosition.z);

            // Set dest position
            Vector3 point = transform.position;
            Vector3 destination = target.position;
            destination.z = transform.position.z;
            // Damp towards
            transform.position -= (point - destination) * dampTime * Time.deltaTime;

            // X is kept between -0.25 and _level_size_x / 2 - 0.25, with an edgeRadius * aspect
            // margin on each side. Y runs downward from 0.25 - edgeRadius to 0.25 - _level_size_y
            // / 2 + edgeRadius.
            float camX = transform.position.x;
            float camY = transform.position.y;

            // Don't go left/right out of level bounds
            if (transform.position.x < -0.25f + (edgeRadius * camera.aspect))
            {
                camX = -0.25f + (edgeRadius * camera.aspect);
            }
            else if (transform.position.x > -0.25f + (lc._level_size_x / 2) - (edgeRadius * camera.aspect))
            {
                camX = -0.25f + (lc._level_size_x / 2) - (edgeRadius * camera.aspect);
            }
            // Up/down
            if (transform.position.y > 0.25f - edgeRadius)
            {
                camY = 0.25f - edgeRadius;
            }
            else if (transform.position.y < 0.25f - (lc._level_size_y / 2) + edgeRadius)
            {
                camY = 0.25f - (lc._level_size_y / 2) + edgeRadius;
            }

            transform.position = new Vector3(camX, camY, transform.position.z);
            realPosition = transform.position;
            // Snap to pixels
            camX = Mathf.FloorToInt(Mathf.Abs(transform.position.x) / unitsPerPixel) * unitsPerPixel;
            camY = Mathf.FloorToInt(Mathf.Abs(transform.position.y) / unitsPerPixel) * unitsPerPixel;

            if (transform.position.x - camX > unitsPerPixel / 2)
            {
                camX += unitsPerPixel;
            }
            if (transform.position.y - camY > unitsPerPixel / 2)
            {
                camY += unitsPerPixel;
            }

            if (transform.position.x < 0)
            {
                camX = -camX;
            }
            if (transform.position.y < 0)
            {
                camY = -camY;
            }

            transform.position = new Vector3(camX, camY, transform.position.z);
        }
    }
}
