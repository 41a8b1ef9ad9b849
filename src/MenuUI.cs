/*
 * Controls the main menu as a singleton. It shows or hides the options, store and start buttons,
 * and shows an indicator while some skin can be bought.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class MenuUI : MonoBehaviour {

    public static MenuUI Instance;
    //GameObject References
    public GameObject OptionsMenu;
    public GameObject WarningPanel;
    public GameObject PlayerCollection;
    public GameObject StoreButton;
    public GameObject Indicator_CanUnlockNewPlayer;
    public GameObject StartButton;
    public GameObject m_deactivableContainer;
    public Text WarningText;

    private UseUnityAnalytics analytics;
    public Text m_bestScoreText;

    //Use to make the game singleton :
    private void Awake()
    {
        if (!Instance)
            Instance = this;
        else
            Destroy(this.gameObject);
        analytics = UseUnityAnalytics.Instance;
    }

    //For the store button indicator
    private void Start()
    {
        ShowStoreButton();
    }

    /*
     * BUTTONS CLICK
     */
    public void UpdateSpritesOnOptionsMenu()
    {
        OptionsMenu.GetComponent<OptionsPanelScript>().UpdateOptionsSprites();
    }

    //indicator
    public void ShowStoreButton()
    {
        StoreButton.SetActive(true);
        StartCoroutine(ActivateItemsReadyToBeBoughtIcon());
    }

    /// <summary>
    /// Waits for SelectionScript to exist, since this can run from Start before that singleton is
    /// set. The indicator shows when at least one purchasable skin is reported.
    /// </summary>
    IEnumerator ActivateItemsReadyToBeBoughtIcon()
    {
        yield return new WaitUntil(()=> SelectionScript.Instance != null);

        if (SelectionScript.Instance.GetUnlockedSkinsICanBuy().Count > 0)
            Indicator_CanUnlockNewPlayer.SetActive(true);
        else
            Indicator_CanUnlockNewPlayer.SetActive(false);
    }

    public void ToggleOptions()
    {
        OptionsMenu.SetActive(!OptionsMenu.activeInHierarchy);
        OptionsMenu.GetComponent<OptionsPanelScript>().UpdateOptionsSprites();
    }

    /// <summary>
    /// Opening the store hides both the store and start buttons. ReactivateStartButton brings the
    /// start button back.
    /// </summary>
    public void OnStoreButtonClicked()
    {
        if (!PlayerCollection.activeInHierarchy)
            PlayerCollection.SetActive(true);

        StoreButton.SetActive(false);
        StartButton.SetActive(false);
    }

    /// <summary>
    /// Forwards the click to InputManager, then shows the store button again.
    /// </summary>
    public void OnStartButtonClicked()
    {
        InputManager.Instance.OnClick();
        StoreButton.SetActive(true);
    }

    public void OnNewBestScore()
    {
        m_bestScoreText.text = "BEST SCORE " + GameInstance.BestScore;
    }

    public void OnHideMenuAndStore()
    {
        m_deactivableContainer.SetActive(false);
    }

    internal void ReactivateStartButton()
    {
        StartButton.SetActive(true);
    }
}
