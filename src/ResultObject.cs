using UnityEngine;
using TMPro;

public class ResultObject : MonoBehaviour
{
    public TextMeshPro valueText;

    /// <summary>
    /// Called by the digit and minus keys of the keypad.
    /// </summary>
    public void AddCharacter(string character)
    {
        valueText.text += character;
    }

    /// <summary>
    /// Called by the Delete button's click.
    /// </summary>
    public void DeleteCharacter()
    {
        if (valueText.text.Length > 0)
        {
            valueText.text = valueText.text.Substring(0, valueText.text.Length - 1);
        }
    }

    public void ResetValue()
    {
        valueText.text = string.Empty;
    }

    /// <summary>
    /// An empty or unfinished field, such as "-", gives null, which matches no answer.
    /// </summary>
    public int? GetResult()
    {
        int result;
        if (int.TryParse(valueText.text, out result))
        {
            return result;
        }
        return null;
    }
}
