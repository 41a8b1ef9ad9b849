// Stand-in for the native share module (not the module itself): with no renderer, the screenshot
// is a blank screen-sized picture, and sharing only prints that it shared.
using UnityEngine;

namespace Assets.SYRINIA_Prefabs.Native_Share_Module
{
    public class SYRINIA_Native_Share : MonoBehaviour
    {
        public bool screenshotAvailable;

        public void DoTakeScreenshot()
        {
            Texture2D texture = new Texture2D(Screen.width, Screen.height);
            GameUIManager.Instance.ScreenshotPicture.sprite = Sprite.Create(texture, new Rect(0, 0, Screen.width, Screen.height), new Vector2(0.5f, 0.5f));
            screenshotAvailable = true;
        }

        public void ShareScreenshot()
        {
            Debug.Log("[share] screenshot shared");
        }
    }
}
