using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Beside ColorManager: a palette of 72 evenly spaced hues, and colour families set in the
/// Inspector. A family's m_h shifts the hue, its m_s and m_v give saturation and value.
/// </summary>
public class ColorPicker : MonoBehaviour
{
    public List<Hsv> m_colorFamilies;
    public List<float> m_myColorPallet;
    public bool m_ready = false;

    private void Awake()
    {
        m_myColorPallet = new List<float>();
        for (int i = 0; i < 72; i++)
        {
            m_myColorPallet.Add(i / 72f);
        }
        m_ready = true;
    }

    /// <summary>
    /// ColorManager's index can equal the palette size, which wraps to the first hue.
    /// </summary>
    public Color GetNextColor(int _hueIndex, int _familyIndex)
    {
        Hsv family = m_colorFamilies[_familyIndex];
        float hue = m_myColorPallet[_hueIndex % m_myColorPallet.Count];
        return Color.HSVToRGB(Mathf.Repeat(hue + family.m_h, 1f), family.m_s, family.m_v);
    }
}
