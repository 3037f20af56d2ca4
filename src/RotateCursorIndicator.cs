/*
 * Keeps a single persistent indicator that follows the player's position every frame and rotates
 * it to point at the mouse cursor; a second instance destroys itself, and loading any level other
 * than 1 destroys it.
 */
using UnityEngine;

public class RotateCursorIndicator : MonoBehaviour {

    public Transform player;
    public static RotateCursorIndicator instance;

    private void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(transform.gameObject);
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void LateUpdate()
    {
        transform.position = player.position;
        Vector3 cursorPosition = Input.mousePosition;
        cursorPosition.z = 0.0f;
        // The cursor offset is measured in screen space from the indicator's projected position,
        // and subtracting 90 degrees turns the sprite's up axis toward the cursor, so a cursor
        // straight above gives 90 - 90 = 0.
        Vector3 transformPosition = Camera.main.WorldToScreenPoint(transform.position);
        cursorPosition.x = cursorPosition.x - transformPosition.x;
        cursorPosition.y = cursorPosition.y - transformPosition.y;
        float angle = Mathf.Atan2(cursorPosition.y, cursorPosition.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle - 90));
    }

    void OnLevelWasLoaded(int level)
    {
        if (level == 1)
        {
        }
        else if (level != 1)
        {
            Destroy(this.gameObject);
        }
    }
}
