/*
 * Opens a fixed web address with Application.OpenURL whenever OnClicked runs.
 */
using UnityEngine;

namespace TalroDor
{
    public class OpenMoreGames : MonoBehaviour
    {

        public void OnClicked()
        {
            Application.OpenURL("http://u3d.as/9cs");
        }
    }
}
