/*
 * A level button on the map. Init caches its colors and writes its operator and level labels,
 * ChangeState locks or unlocks it with a gray tint, and a click on an unlocked button starts that
 * level through MapController.
 */
using UnityEngine;
using TMPro;

public class MapButton : MonoBehaviour
{
    public int index;
    public SnakeData snakeData;
    public TextMeshPro[] operators;
    public TextMeshPro levelNumber;
    public Renderer myRenderer;
    Material[] defaultMaterials; 

    bool isEnabled;

    void OnMouseDown()
    {
        // Clicks on a locked button do nothing.
        if (isEnabled)
        {
            MapController.Instance.StartGame(snakeData, index);
        }
    }
    public void Init()
    {
        // Init must run before ChangeState(true), which restores colors from this cache.
        defaultMaterials = myRenderer.materials;
        int i = 0;

        foreach (TextMeshPro t in operators)
        {
            t.text = snakeData.allowedOperators[i].ToString();
            i++;
            // Labels cycle through the operators: three labels with '+' and '-' read +, -, +.
            if (i == snakeData.allowedOperators.Length)
                i = 0;
        }

        // Shows the zero-based index as a one-based number, so index 0 reads "1".
        levelNumber.text = (index + 1) + "";
    }

    public void ChangeState(bool state)
    {
        isEnabled = state;

        if (state)
            EnabledColor();
        else
            DisabledColor();

    }

    void DisabledColor()
    {
        foreach (Material m in myRenderer.materials)
        {
            m.color = Color.gray;
        }
    }

    void EnabledColor()
    {
        int i = 0;
        foreach (Material m in myRenderer.materials)
        {
            m.color = defaultMaterials[i++].color;
        }
    }
}
