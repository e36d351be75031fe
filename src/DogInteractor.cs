/*
 * Feeds the dog. With a sausage in the inventory, the item is spent, the sausage model is shown,
 * dogPacified is set, and the parent's DogController walks the dog to its corner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DogInteractor : Interactable
{
    public string itemName;
    public GameObject sausage;

    public override IEnumerator Interact()
    {
        if (getGSC().hasInventoryItem("sausage"))
        {
            sausage.SetActive(true);
            getGSC().removeInventoryItem("sausage");
            // Set before the walk so the bark loop stops at its next tick.
            getGSC().setBoolState("dogPacified", true);
            yield return transform.parent.GetComponent<DogController>().goToCorner();

        }

    }

    public override string GetInteractionText()
    {
        if (getGSC().hasInventoryItem("sausage"))
        {
            return interactText;
        }
        else
        {
            return "";
        }
    }

    public GameStateController getGSC()
    {
        return GameObject.Find("GameStateController").GetComponent<GameStateController>();
    }
}
