using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating message shown when an item is picked up: child 0 shows the sprite, child 1 the name
/// tinted by rarity, child 2 the description. It rises each frame, enables its children's fade
/// animators once the show time passes, and destroys itself one second after that.
/// </summary>
public class ItemMessage : MonoBehaviour
{
    public float messageShowTime;
    public float messageDistanceFromPlayer = 3.5f;

    private float messageSpeed = 0.6f;

    private float timeActivated;
    private float deactivateTime;
    private float destroyTime;

    private bool fadingOut;

    void Awake()
    {
        // Runs during Instantiate, before the setters, so the timing uses messageShowTime from the
        // prefab. Example: created at time 10 with a show time of 2, it fades at 12 and is
        // destroyed at 13.
        timeActivated = Time.time;
        deactivateTime = timeActivated + messageShowTime;
        destroyTime = deactivateTime + 1f;
        transform.position += new Vector3(0, messageDistanceFromPlayer, 0);
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Rises 0.6 units per second regardless of frame rate.
        transform.position = transform.position + new Vector3(0,messageSpeed * Time.deltaTime, 0);

        // fadingOut ensures the animators are enabled only once; afterwards the else branch can
        // reach the destroy check.
        if(Time.time > deactivateTime && fadingOut == false)
        {
            FadeOut();
        }
        else if(Time.time > destroyTime)
        {
            Destroy(this.gameObject);
        }
	}

    public void FadeOut()
    {
        fadingOut = true;
        transform.GetChild(0).GetComponent<Animator>().enabled = true;
        transform.GetChild(1).GetComponent<Animator>().enabled = true;
        transform.GetChild(2).GetComponent<Animator>().enabled = true;
    }

    public void SetItemSprite(Sprite sprite)
    {
         transform.GetChild(0).GetComponent<Image>().sprite = sprite;
    }

    public void SetItemName(string text, InventoryItem.ItemRarity rarity)
    {
        transform.GetChild(1).GetComponent<Text>().text = text;
        switch (rarity)
        {
            case InventoryItem.ItemRarity.common:
                transform.GetChild(1).GetComponent<Text>().color = new Color32(220, 255, 220, 255);
                break;
            case InventoryItem.ItemRarity.uncommon:
                transform.GetChild(1).GetComponent<Text>().color = new Color32(128, 128, 255, 255);
                break;
            case InventoryItem.ItemRarity.rare:
                transform.GetChild(1).GetComponent<Text>().color = new Color32(255, 128, 128, 255);
                break;
            // A random rarity keeps the prefab's text color.
            default:
                break;
        }
    }

    public void SetItemDescription(string text)
    {
        transform.GetChild(2).GetComponent<Text>().text = text;
    }
}
