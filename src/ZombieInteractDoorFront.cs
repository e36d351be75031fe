/*
 * Front interaction for the zombie door. When the parent's requirements are met, it loads to and
 * unloads from, then returns the zombie door's front cutscene; otherwise the prompt reads Blocked.
 */
using System.Collections;
using UnityEngine;

public class ZombieInteractDoorFront : Interactable
{

    public GameObject to;

    public GameObject from;
    protected GameObject door;
    /// <summary>
    /// Typed as ZombieDoorController so that the call in Interact reaches the zombie version of
    /// openDoorFromFront rather than the base one.
    /// </summary>
    protected ZombieDoorController doorController;

    private void Start()
    {
        door = transform.parent.gameObject;
        doorController = door.GetComponent<ZombieDoorController>();
    }

    /// <summary>
    /// Area loading happens during this call because there is no yield; the returned coroutine does
    /// its own checks.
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

    public override string GetInteractionText()
    {
        if (CanOpenDoor()) return interactText;
        else return "Blocked";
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
