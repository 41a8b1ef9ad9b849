/*
 * Passes taps on to EventManager unless the menu's player collection is active in the hierarchy;
 * only one instance is kept.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public static InputManager Instance;

    #region Unity methods
    private void Awake()
    {
        if (!Instance)
            Instance = this;
        else
            Destroy(gameObject);

    }
    #endregion

    #region Input
    public void OnClick()
    {
        if (!MenuUI.Instance.PlayerCollection.activeInHierarchy)
            EventManager.Instance.OnClick();
    }
    #endregion
}
