/*
 * Resizes a UI element's RectTransform to an exact width or height by splitting the difference
 * equally between the two offsets, which keeps its centre in place. SetSize applies the same value
 * to both axes.
 */
using UnityEngine;

public class UIFitter : MonoBehaviour {

    public static void SetSize(ref GameObject _uiElement, float _newSize)
    {
        SetWidth(ref _uiElement, _newSize);
        SetHeight(ref _uiElement, _newSize);
    }
    public static void SetWidth(ref GameObject _uiElement, float _newWidth)
    {
        Vector2 tempMin = _uiElement.GetComponent<RectTransform>().offsetMin;
        Vector2 tempMax = _uiElement.GetComponent<RectTransform>().offsetMax;

        float previousWidth = _uiElement.GetComponent<RectTransform>().rect.width;

        // For example, going from width 800 to 1000 gives change 200, so offsetMin.x drops by 100
        // and offsetMax.x rises by 100. A smaller target gives a negative change and shrinks both
        // sides the same way.
        float change = _newWidth - previousWidth;

        float changeLeft = change * 0.5f;
        float changeRight = change * 0.5f;

        tempMin[0] -= changeLeft;
        tempMax[0] += changeRight;

        _uiElement.GetComponent<RectTransform>().offsetMin = tempMin;
        _uiElement.GetComponent<RectTransform>().offsetMax = tempMax;
    }
    public static void SetHeight(ref GameObject _uiElement, float _newHeight)
    {
        Vector2 tempMin = _uiElement.GetComponent<RectTransform>().offsetMin;
        Vector2 tempMax = _uiElement.GetComponent<RectTransform>().offsetMax;

        float previousHeight = _uiElement.GetComponent<RectTransform>().rect.height;

        float change = _newHeight - previousHeight;

        float changeDown = change * 0.5f;
        float changeUp = change * 0.5f;

        tempMin[1] -= changeDown;
        tempMax[1] += changeUp;

        _uiElement.GetComponent<RectTransform>().offsetMin = tempMin;
        _uiElement.GetComponent<RectTransform>().offsetMax = tempMax;
    }
}
