using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On the game-over panel: the run's stats, the popups, and the revive and coins video buttons.
/// </summary>
public class GameOverUI : MonoBehaviour
{
    public static GameOverUI Instance;

    public Text m_scoreText;
    public Text m_bestScoreText;
    public Text m_bestComboText;
    public Text m_coinsText;

    #region Unity methods
    private void Awake()
    {
        if (!Instance)
            Instance = this;
        else
            Destroy(gameObject);
    }
    #endregion

    #region Game over
    /// <summary>
    /// Now and then a popup (rate, like, share or rank) comes with the game-over screen.
    /// </summary>
    public void OnGameOver(DeathType _deathType)
    {
        GameObject.Find("Panel-Popups").GetComponent<PopupManager>().ShowPopUp();
    }

    public void UpdateStatData()
    {
        m_scoreText.text = "SCORE " + GameInstance.Score;
        m_bestScoreText.text = "BEST SCORE " + GameInstance.BestScore;
        m_bestComboText.text = "BEST COMBO " + GameInstance.BestCombo;
        m_coinsText.text = "COINS " + GameInstance.TotalMoney;
    }
    #endregion

    #region Buttons
    /// <summary>
    /// The video's completion revives the player, since the request is flagged first.
    /// </summary>
    public void OnReviveButtonClicked()
    {
        GameInstance.reviveRequested = true;
        GameObject.Find("SYRINIAServices").GetComponent<UseAdService>().ShowRewardedVideo();
    }

    /// <summary>
    /// Without a revive request, the video's completion pays GameInstance.RewardAmount coins.
    /// </summary>
    public void OnCoinsVideoButtonClicked()
    {
        GameObject.Find("SYRINIAServices").GetComponent<UseAdService>().ShowRewardedVideo();
    }
    #endregion
}
