/*
 * Collects up to four characters from keypad keys on a TextMeshPro display and checks them against
 * correctPin on enter. A match sets the named game-state flag to true. After each submit the pad
 * shows a result and ignores all input for busyTimeout seconds, then blanks the display.
 */
using TMPro;
using UnityEngine;

public class KeypadController : MonoBehaviour
{
    public GameObject player;

    public GameObject textField;
    
    public GameObject button1;
    public GameObject button2;
    public GameObject button3;
    public GameObject button4;
    public GameObject button5;
    public GameObject button6;
    public GameObject button7;
    public GameObject button8;
    public GameObject button9;
    public GameObject button0;
    public GameObject buttonEnter;

    public string currentPin = "";
    public string correctPin;
    public string flagName = "";
    public bool isBusy = false;
    public float busyTimeout = 2.5f;

    // Start is called before the first frame update
    void Start()
    {
        setText(currentPin);
    }

    public void enterPinCharacter(char character)
    {
        // Input while busy is dropped entirely, clear included.
        if (!isBusy)
        {
            if (character == 'e')
            {
                submitPin();
            }
            else if (character == 'c')
            {
                clearPin();
            }
            else if (currentPin.Length < 4)
            {
                currentPin += character;
                setText(currentPin);
            }
        }
    }

    private void clearPin()
    {
        currentPin = "";
        setText(currentPin);
    }

    private void submitPin()
    {
        isBusy = true;
        
        // An exact string match is needed, so with correctPin "1234" an entry of "123" shows ERR.
        if (currentPin == correctPin)
        {
            getGSC().setBoolState(flagName, true);
            setText("UNL");
        }
        else
        {
            setText("ERR");
        }
        currentPin = "";
        // Re-enables input after busyTimeout, 2.5 seconds by default.
        Invoke("clearBusyFlag", busyTimeout);
    }

    private void clearBusyFlag()
    {
        setText("");
        isBusy = false;
    }

    private void setText(string text)
    {
        textField.GetComponent<TextMeshProUGUI>().text = text;
    }

    public GameStateController getGSC()
    {
        return GameObject.Find("GameStateController").GetComponent<GameStateController>();
    }
}
