/*
 * Connects the generator when the player carries a jumper cable. The prompt appears only then, and
 * using it consumes the cable, lights the generator light, shows the cable, starts both sounds and
 * sets the global "powerEnabled" flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GeneratorInteractor : Interactable
{
    public GameObject generatorLight;
    public GameObject jumperCable;
    public GameObject generator;

    public override string GetInteractionText()
    {
        if (getGSC().hasInventoryItem("jumperCable"))
        {
            return "Hook Up Jumper Cable";
        }
        return "";
    }

    public override IEnumerator Interact()
    {
        if (getGSC().hasInventoryItem("jumperCable"))
        {
            getGSC().removeInventoryItem("jumperCable");
            // The light is the child named "Light"; BreakLoader reads the same flag and combines
            // it with its own room flag.
            generatorLight.transform.Find("Light").gameObject.SetActive(true);
            jumperCable.gameObject.SetActive(true);
            gameObject.GetComponent<AudioSource>().Play();
            generator.GetComponent<AudioSource>().Play();
            getGSC().setBoolState("powerEnabled", true);
        }

        yield break;
    }

    public GameStateController getGSC()
    {
        return GameObject.Find("GameStateController").GetComponent<GameStateController>();
    }
}
