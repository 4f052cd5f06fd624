/*
 * Toggles a button image between translucent red and translucent black each time ChangeColor runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeButtonColor : MonoBehaviour
{

    public Image buttonImage;
    
    public void ChangeColor()
    {

        Color disabledColor = Color.red;
        disabledColor.a = 0.4f;
        // Any other color, including the image's starting color, is replaced by translucent red.
        if (buttonImage.color == disabledColor)
        {
            disabledColor = Color.black;
            disabledColor.a = 0.4f;
            buttonImage.color = disabledColor;
        }
        else
        {
            disabledColor = Color.red;
            disabledColor.a = 0.4f;
            buttonImage.color = disabledColor;
        }

    }

}
