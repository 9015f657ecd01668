/*
 * Fires its event once per activation: Update deactivates the object, then invokes functionToCall.
 */
using UnityEngine;
using UnityEngine.Events;

public class BlinkerScript : MonoBehaviour
{
    public UnityEvent functionToCall;

    void Update()
    {
        gameObject.SetActive(false);
        functionToCall.Invoke();
    }
}
