using UnityEngine;

public class OpenableMenu : MonoBehaviour
{
    public void SetToCenter() //center position for selected panels, we can change panel but dont destroy panel
    {
        RectTransform tr = GetComponent<RectTransform>();
        // Zeroing both offsets stretches the panel exactly to its anchors.
        tr.offsetMax = tr.offsetMin = new Vector2(0, 0);
    }
}
