/*
 * Clears the answer input once a press started by MouseDown has lasted over half a second without
 * MouseUp.
 */
using UnityEngine;
public class DeleteButton : MonoBehaviour
{
    float timer;
    bool isMouseDown;
    float timeThreshold = 0.5f;
    public void MouseDown()
    {
        timer = Time.timeSinceLevelLoad;
        isMouseDown = true;
    }
    public void MouseUp()
    {
        isMouseDown = false;
    }

    public void Update()
    {
        if(Time.timeSinceLevelLoad - timer > timeThreshold && isMouseDown)
        {
            SnakeMathController.Instance.inputField.ResetValue();
            // Resetting the flag makes one long press clear only once.
            isMouseDown = false;
        }
    }
}
