/*
 * Shows the carried inventory one model at a time as a carousel under this UI object.
 * openInventory spawns the first item. rotateLeft and rotateRight step the index with wraparound
 * and spawn the next item. Update then swings the current item out and the next one in along a
 * circle until the new one reaches the centre, where the old one is destroyed. Outside a rotation,
 * mouse movement spins the shown item, and closeInventory destroys every spawned model but the
 * label.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryUiController : MonoBehaviour
{
    /// <summary>
    /// While true, the mouse does not spin the item and both rotate calls are ignored.
    /// </summary>
    public bool isRotating = false;
    public Text itemText;
    public GameObject currentItem;
    public GameObject nextItem;
    public int currentInventoryIndex;
    public int rotationRadius = 450;
    public float rotationSpeed = 1f;
    public float mouseSpeed = 1f;
    public bool directionIsRight = true;
    /// <summary>
    /// Seconds since the current rotation began, reset to 0 by each rotate call.
    /// </summary>
    private float time = 0;

    // Update is called once per frame
    void Update()
    {
        if (isRotating)
        {
            int directionModifier = directionIsRight ? 1 : -1;
            // Both items ride a circle of radius rotationRadius centred at (0, -radius), half a
            // turn apart. At time 0 the current item is at the centre (0, 0) and the next at (0,
            // -900) for the default 450. By time 0.5 they sit at (±450, -450). The sign of x sets
            // the direction.
            float currentItemX = rotationRadius * Mathf.Sin(Mathf.PI * time * directionModifier);
            float currentItemY = -1 * rotationRadius + rotationRadius * Mathf.Cos(Mathf.PI * time);

            float nextItemX = rotationRadius * Mathf.Sin(Mathf.PI + Mathf.PI * time * directionModifier);
            float nextItemY = -1 * rotationRadius + rotationRadius * Mathf.Cos(Mathf.PI + Mathf.PI * time);

            currentItem.transform.localPosition = new Vector3(currentItemX, currentItemY, 0);
            nextItem.transform.localPosition = new Vector3(nextItemX, nextItemY, 0);

            // Near time 1 the next item nears the centre; once within 25 units it snaps there, the
            // old model is destroyed and the carousel stops.
            if (Vector3.Distance(nextItem.transform.localPosition, Vector3.zero) < 25f)
            {
                nextItem.transform.localPosition = Vector3.zero;
                Destroy(currentItem.gameObject);
                currentItem = nextItem;
                nextItem = null;
                isRotating = false;
            }

            time = time + Time.deltaTime;
        }
        else
        {
            if (currentItem != null)
            {
                currentItem.transform.RotateAround(currentItem.transform.position, Camera.main.transform.up, -1 * (Input.GetAxis("Mouse X") * Time.deltaTime * mouseSpeed));
                currentItem.transform.RotateAround(currentItem.transform.position, Camera.main.transform.right, Input.GetAxis("Mouse Y") * Time.deltaTime * mouseSpeed);
            }

            if (nextItem != null)
            {
                nextItem.transform.RotateAround(currentItem.transform.position, Camera.main.transform.up, -1 * (Input.GetAxis("Mouse X") * Time.deltaTime * mouseSpeed));
                nextItem.transform.RotateAround(currentItem.transform.position, Camera.main.transform.right, Input.GetAxis("Mouse Y") * Time.deltaTime * mouseSpeed);
            }
        }
    }

    /// <summary>
    /// With an empty inventory only the message is shown and no model is spawned.
    /// </summary>
    public void openInventory()
    {
        itemText.gameObject.SetActive(true);

        if (getGSC().currentInventory.Count > 0)
        {
            currentInventoryIndex = 0;
            currentItem = generateItem(currentInventoryIndex);
        }
        else
        {
            itemText.text = "No Inventory Items";
        }
    }

    public void closeInventory()
    {
        itemText.gameObject.SetActive(false);
        isRotating = false;
        deleteAllChildren();
    }

    /// <summary>
    /// The label shows the item's display name. The model becomes a child of this object at its
    /// local origin. Only the model's root object is moved to the UI layer.
    /// </summary>
    public GameObject generateItem(int index)
    {
        string name = getGSC().currentInventory[index];
        GameStateController.InventoryItem item = getGSC().getInventoryItem(name);
        GameObject itemPrefab = Instantiate(item.inventoryItemGameObject);
        itemText.text = item.prettyName;

        int uiLayer = LayerMask.NameToLayer("UI");
        itemPrefab.layer = uiLayer;
        itemPrefab.transform.SetParent(transform);
        itemPrefab.transform.localPosition = Vector3.zero;
        return itemPrefab;
    }

    public void rotateLeft()
    {
        int maxIndex = getGSC().currentInventory.Count - 1;
        if (!isRotating && getGSC().currentInventory.Count > 0)
        {
            // Steps back with wraparound: with three items, index 0 becomes 2; rotateRight uses
            // modulo so 2 becomes 0.
            currentInventoryIndex = currentInventoryIndex > 0 ? currentInventoryIndex - 1 : maxIndex;
            nextItem = generateItem(currentInventoryIndex);
            isRotating = true;
            time = 0f;
            directionIsRight = false;
        }
    }

    public void rotateRight()
    {
        if (!isRotating && getGSC().currentInventory.Count > 0)
        {
            currentInventoryIndex = (currentInventoryIndex + 1) % getGSC().currentInventory.Count;
            nextItem = generateItem(currentInventoryIndex);
            isRotating = true;
            time = 0f;
            directionIsRight = true;
        }
    }

    /// <summary>
    /// Inactive children are included; only the label survives, and Unity destroys objects at the
    /// end of the frame rather than at once.
    /// </summary>
    protected void deleteAllChildren()
    {
        Transform[] childTransforms = GetComponentsInChildren<Transform>(true);
        foreach (Transform child in childTransforms)
        {
            if (child != transform && child != itemText.transform)
            {
                Destroy(child.gameObject);
            }
        }
    }

    public GameStateController getGSC()
    {
        return GameObject.Find("GameStateController").GetComponent<GameStateController>();
    }
}
