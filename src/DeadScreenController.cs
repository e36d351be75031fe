/*
 * Restarts the facility through the GameStateController object, looked up by name on each call.
 */
using UnityEngine;

public class DeadScreenController : MonoBehaviour
{
    public void reloadScene()
    {
        getGSC().reloadFacility();
    }

    public GameStateController getGSC()
    {
        return GameObject.Find("GameStateController").GetComponent<GameStateController>();
    }
}
