/*
 * Stores sharing options as an asset: the share button's state, an editor foldout flag, and two
 * booleans that default to true, one for Android storage permission and one for showing the button
 * again after a scene restart.
 */
using UnityEngine;

namespace TalroDor.SharingSystem
{
    public class ShareSettings : ScriptableObject
    {
        public static readonly string PATH = "Assets/_TalroDor/Very_Simple_Share/";
        public static readonly string NAME = "ShareSettings";

        /// <summary>
        /// Gives "Assets/_TalroDor/Very_Simple_Share/ShareSettings.asset".
        /// </summary>
        private static string PathToAsset => PATH + NAME + ".asset";

        public ButtonShareState state;

        public bool isShareFoldoutOpened = false;

        public bool androidForceSDCardPermission = true;
        public bool showButtonShareWhenSceneRestartIfScreenshotAvailable = true;
    }
}
