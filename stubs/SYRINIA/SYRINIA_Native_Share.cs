// Stand-in for the native share module (not the module itself): with no renderer, the screenshot
// is a blank screen-sized picture, and sharing only prints what it would share.
using UnityEngine;

namespace Assets.SYRINIA_Prefabs.Native_Share_Module
{
    public class SYRINIA_Native_Share : MonoBehaviour
    {
        public bool screenshotAvailable;

        Texture2D m_screenshot;

        public void DoTakeScreenshot()
        {
            m_screenshot = new Texture2D(Screen.width, Screen.height);
            GameUIManager.Instance.ScreenshotPicture.sprite = Sprite.Create(m_screenshot, new Rect(0, 0, Screen.width, Screen.height), new Vector2(0.5f, 0.5f));
            screenshotAvailable = true;
        }

        public void ShareScreenshot()
        {
            if (m_screenshot == null)
                Debug.Log("[share] no screenshot to share");
            else
                Debug.Log("[share] screenshot " + m_screenshot.width + "x" + m_screenshot.height + " shared");
        }
    }
}
