/*
 * A socket that either holds a fuse or is empty, with that state mirrored in a named game-state
 * flag and in the visibility of its child meshes. Using a filled socket moves the fuse into the
 * inventory. Using an empty one takes a "fuse" from the inventory if the player carries one. The
 * prompt text follows the same two cases.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FuseSocketInteractor : Interactable
{
    public bool hasFuse;

    public AudioClip removeFuseSound;
    public AudioClip placeFuseSound;

    private AudioSource audioSource;

    public string gameStateSettingName = "";

    public string removeInteractText = "";

    // Start is called before the first frame update
    void Start()
    {
        // gameStateSettingName must already exist in the game state, since getBoolState throws for
        // unknown names.
        hasFuse = getGSC().getBoolState(gameStateSettingName);
        toggleFuseMesh(hasFuse);
        audioSource = GetComponent<AudioSource>();
    }

    public override IEnumerator Interact()
    {
        // Both branches flip the flag, the meshes and the inventory together so the three stay in
        // step; with an empty socket and no fuse nothing happens.
        if (hasFuse)
        {
            hasFuse = !hasFuse;
            toggleFuseMesh(hasFuse);
            getGSC().setBoolState(gameStateSettingName, hasFuse);
            getGSC().addInventoryItem("fuse");
            audioSource.PlayOneShot(removeFuseSound, 1f);
        }
        else if (!hasFuse && getGSC().hasInventoryItem("fuse"))
        {
            hasFuse = !hasFuse;
            toggleFuseMesh(hasFuse);
            getGSC().setBoolState(gameStateSettingName, hasFuse);
            getGSC().removeInventoryItem("fuse");
            audioSource.PlayOneShot(placeFuseSound, 1f);
        }

        yield break;
    }

    public override string GetInteractionText()
    {
        if (hasFuse)
        {
            return removeInteractText;
        }
        else if (getGSC().hasInventoryItem("fuse"))
        {
            return interactText;
        }
        return "";
    }

    /// <summary>
    /// Only active children are visited, and each child below the socket is expected to carry a
    /// MeshRenderer.
    /// </summary>
    public void toggleFuseMesh(bool active)
    {
        foreach (Transform t in GetComponentsInChildren<Transform>())
        {
            if (t != transform)
            {
                t.gameObject.GetComponent<MeshRenderer>().enabled = active;
            }
        }
    }

    public GameStateController getGSC()
    {
        return GameObject.Find("GameStateController").GetComponent<GameStateController>();
    }
}
