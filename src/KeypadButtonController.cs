/*
 * A single keypad key: on use it passes its character to the KeypadController on its grandparent
 * and plays the beep if one is assigned. Each key must therefore sit two levels below the keypad
 * in the hierarchy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KeypadButtonController : Interactable
{
    public string keypadButtonName;
    public char keypadButtonValue;
    public AudioClip beepSound;

    private AudioSource audioSource;

    private KeypadController keypadController;

    // Start is called before the first frame update
    void Start()
    {
        keypadController = transform.parent.transform.parent.GetComponent<KeypadController>();
        audioSource = GetComponent<AudioSource>();
    }

    public override IEnumerator Interact()
    {
        keypadController.enterPinCharacter(keypadButtonValue);

        if (beepSound != null)
        {
            audioSource.PlayOneShot(beepSound, 1f);
        }
        
        yield break;
    }
}
