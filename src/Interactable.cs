/*
 * Base for things the player can use: OnInteraction and OnInteractionHold start the matching
 * virtual coroutine on this component, and the defaults do nothing and show interactText as the
 * prompt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Interactable : MonoBehaviour
{
    private GameObject interacter;
    public string interactText = "";

    public void OnInteraction()
    {
        StartCoroutine(Interact());
    }

    public void OnInteractionHold()
    {
        StartCoroutine(InteractHold());
    }

    public virtual string GetInteractionText()
    {
        return interactText;
    }

    public virtual IEnumerator Interact()
    {
        yield break;
    }

    public virtual IEnumerator InteractHold()
    {
        yield break;
    }
}
