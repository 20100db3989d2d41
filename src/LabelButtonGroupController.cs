using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the demo's GUI: a label, a group of buttons and, on the top and bottom texture rows,
/// a strength slider.
/// </summary>
public class LabelButtonGroupController : MonoBehaviour
{
    public Text label;
    public Button[] buttons;
    public Slider slider;

    public string labelText
    {
        get { return label.text; }
        set { label.text = value; }
    }

    public void SelectButton(int index)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            // The chosen button shows as pressed by not being interactable.
            buttons[i].interactable = i != index;
        }
    }
}
