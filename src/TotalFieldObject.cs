/*
 * Holds a TextMeshPro label and replaces its whole text on each SetText.
 */
using UnityEngine;
using TMPro;

public class TotalFieldObject : MonoBehaviour
{
    public TextMeshPro valueText;

    public void SetText(string text)
    {
        valueText.text = text;
    }
}
