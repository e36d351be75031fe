/*
 * Front-side interaction for a door. Using the parent's DoorController, it checks the unlock
 * requirements and loads to and unloads from if they pass. It returns the front-side cutscene
 * whatever the check result.
 */
using System.Collections;
using UnityEngine;

public class InteractDoorFront : Interactable
{
    public string lockedText = "Locked";

    public GameObject to;

    public GameObject from;
    protected GameObject door;
    protected DoorController doorController;

    private void Start()
    {
        door = transform.parent.gameObject;
        doorController = door.GetComponent<DoorController>();
    }

    /// <summary>
    /// Runs eagerly because there is no yield: area loading happens when Interact is called, and
    /// the returned coroutine checks the requirements again and does nothing if they fail.
    /// </summary>
    public override IEnumerator Interact()
    {
        bool hasRequiredThings = CanOpenDoor();
        if (hasRequiredThings && to)
        {
            to.GetComponent<LoadController>().load();
        }

        if (hasRequiredThings && from)
        {
            from.GetComponent<LoadController>().unload();
        }

        return doorController.openDoorFromFront();
    }

    /// <summary>
    /// lockedText is shown when the item or state requirement is unmet.
    /// </summary>
    public override string GetInteractionText()
    {
        if (CanOpenDoor()) return interactText;
        else return lockedText;
    }

    private bool CanOpenDoor()
    {
        bool hasRequiredItem = ((doorController.unlockInventoryItem.Length == 0) || getGSC().hasInventoryItem(doorController.unlockInventoryItem));
        bool hasRequiredState = ((doorController.unlockGamestate.Length == 0) || getGSC().getBoolState(doorController.unlockGamestate));
        return hasRequiredItem && hasRequiredState;
    }

    public GameStateController getGSC()
    {
        return GameObject.Find("GameStateController").GetComponent<GameStateController>();
    }
}
