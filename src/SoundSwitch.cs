/*
 * Singleton that toggles game sound. It flips GameInstance.SoundOn, pauses the AudioListener to
 * match, refreshes the OptionsPanelScript sprites on this object and reports the new state to
 * analytics.
 */
using UnityEngine;

public class SoundSwitch : MonoBehaviour
{
    #region Trigger public methods

    public static SoundSwitch Instance;

    private void Awake()
    {
        // The first instance is kept; any later one destroys its whole GameObject.
        if (Instance == false)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void OnSwitchSoundClick()
    {
        GameInstance.SoundOn = !GameInstance.SoundOn;
        AudioListener.pause = !GameInstance.SoundOn;
        UpdateSoundStateOnUI();
        string eventName = GameInstance.SoundOn ? "sound_on" : "sound_off";
        UseUnityAnalytics.Instance.SendButtonClicked(eventName);
        Debug.Log(eventName);
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Updates the sound state on the UI
    /// </summary>
    private void UpdateSoundStateOnUI()
    {
        gameObject.GetComponent<OptionsPanelScript>().UpdateOptionsSprites();
    }
    #endregion
}
