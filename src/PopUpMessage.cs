/*
 * Floats a text message upward from a point above its spawn position, starts a fade animation
 * after messageShowTime seconds and destroys itself one second later. SetMessage sets the text and
 * colour on the first child, which needs both Text and Animator components.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpMessage : MonoBehaviour
{
    public float messageShowTime;
    public float messageDistanceFromPlayer = 1.5f;

    private float timeActivated;
    private float deactivateTime;
    private float destroyTime;
    private float messageSpeed = 0.6f;
    private bool fadingOut;

    void Awake()
    {
        timeActivated = Time.time;
        // For example, spawned at time 10 with messageShowTime 2: the fade starts at 12 and
        // removal happens at 13.
        deactivateTime = timeActivated + messageShowTime;
        destroyTime = deactivateTime + 1f;
        transform.position += new Vector3(0f, messageDistanceFromPlayer, 0f);  
    }

    void Update()
    {
        transform.position += new Vector3(0f, messageSpeed * Time.deltaTime, 0f);

        if (Time.time > deactivateTime && !fadingOut)
            FadeOut();
        else if (Time.time > destroyTime)
            Destroy(gameObject);
    }

    public void FadeOut()
    {
        fadingOut = true;
        transform.GetChild(0).GetComponent<Animator>().enabled = true;
    }

    public void SetMessage(string text, Color color)
    {
        transform.GetChild(0).GetComponent<Text>().text = text;
        transform.GetChild(0).GetComponent<Text>().color = color;
    }
}
