/*
 * Static platform checks: one defers to Unity's mobile flag, the other matches Windows and macOS
 * players and editors.
 */
using UnityEngine;

#region Manager
public class ComputeManager
{
    public static bool IsMobile()
    {
        return Application.isMobilePlatform;
    }

    public static bool IsComputer()
    {
        // Any other platform, Linux included, returns false.
        if (Application.platform == RuntimePlatform.OSXEditor ||
            Application.platform == RuntimePlatform.OSXPlayer ||
            Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.WindowsPlayer)
        {
            return true;
        }
        return false;
    }
}
#endregion Manager
