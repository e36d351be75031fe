/*
 * Breaks this object: it optionally records a boolean in the game state, plays the break sound
 * from a spawned SoundMaker at this spot, then destroys itself.
 */
using UnityEngine;

public class DestructController : MonoBehaviour
{
    public string settingName = "";
    public bool shouldSetTo = true;
    public AudioClip breakSound;

    public void Destruct()
    {
        // An empty settingName skips the game-state write.
        if (settingName.Length > 0)
        {
            getGSC().setBoolState(settingName, shouldSetTo);
        }
        // The sound plays on a separate object, since this one is destroyed right after.
        GameObject SoundMaker = Instantiate(Resources.Load("SoundMaker")) as GameObject;
        SoundMaker.transform.position = this.transform.position;
        SoundMaker.GetComponent<SoundMakerController>().sound = breakSound;
        SoundMaker.GetComponent<SoundMakerController>().doSound();
        Destroy(gameObject);
    }
    public GameStateController getGSC()
    {
        return GameObject.Find("GameStateController").GetComponent<GameStateController>();
    }
}
