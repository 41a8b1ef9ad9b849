using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On the options panel, beside SoundSwitch.
/// </summary>
public class OptionsPanelScript : MonoBehaviour
{
    public Image m_soundImage;
    public Sprite m_soundOnSprite;
    public Sprite m_soundOffSprite;

    public void UpdateOptionsSprites()
    {
        m_soundImage.sprite = GameInstance.SoundOn ? m_soundOnSprite : m_soundOffSprite;
    }
}
