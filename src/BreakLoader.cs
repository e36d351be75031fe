using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the break area and lights it only when both its own power flag and the main generator flag
/// are set.
/// </summary>
public class BreakLoader : LoadController
{
    public GameObject lightFixture1;

    public override void load()
    {
        // A hide still pending from an earlier unload is stopped, and children are switched on
        // again at once, which also reactivates any that an earlier unload hid.
        StopAllCoroutines();
        setChildrenActiveInactive(true);

        bool powerEnabled = getGSC().getBoolState("breakPowerEnabled");
        bool basePowerEnabled = getGSC().getBoolState("powerEnabled");
        bool finalPowerEnabled = powerEnabled && basePowerEnabled;

        if (lightFixture1)
        {
            lightFixture1.transform.Find("Light").gameObject.SetActive(finalPowerEnabled);
        }
    }

    public override void unload()
    {
        // Hiding is delayed by 1.5 seconds; a load in that window stops it.
        StartCoroutine(delaySetChildrenActiveInactive(false, 1.5f));
    }

    private IEnumerator delaySetChildrenActiveInactive(bool active, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        setChildrenActiveInactive(active);

    }

    private void setChildrenActiveInactive(bool active)
    {
        // Passing true includes inactive children, so hidden objects can be found and switched
        // back on.
        Transform[] childTransforms = GetComponentsInChildren<Transform>(true);
        foreach (Transform child in childTransforms)
        {
            if (child != transform)
            {
                child.gameObject.SetActive(active);
            }
        }
    }

    public GameStateController getGSC()
    {
        return GameObject.Find("GameStateController").GetComponent<GameStateController>();
    }
}
