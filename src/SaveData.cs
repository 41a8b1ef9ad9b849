/*
 * Writes the app version and a rated flag to SecurePlayerPrefs and can delete that flag, keeping
 * no state of its own.
 */
using UnityEngine;
using SecPlayerPrefs;

public class SaveData : ScriptableObject {

    public void SetVersion()
    {
        SecurePlayerPrefs.SetString("AppVersion", Application.version);
    }

    public void SetAlreadyRatedTrue()
    {
        SecurePlayerPrefs.SetBool("AlreadyRated", true);
    }

    public void DeleteRatedHistory()
    {
        SecurePlayerPrefs.DeleteKey("AlreadyRated");
    }


}
