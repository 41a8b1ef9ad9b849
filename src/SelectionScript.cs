using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SecPlayerPrefs;

/// <summary>
/// On the skin collection panel: browses StoreManager's skins, buys locked ones with coins and
/// chooses the centred one. Bought skins are kept in SecurePlayerPrefs, one key per skin id, and
/// read back at Start.
/// </summary>
public class SelectionScript : MonoBehaviour
{
    public static SelectionScript Instance;

    public Text m_skinNameText;
    private int m_centerIndex;

    #region Unity methods
    private void Awake()
    {
        if (!Instance)
            Instance = this;
        else
            Destroy(gameObject);
    }

    private void Start()
    {
        foreach (PlayerSkinData skin in StoreManager.Instance.m_skins)
        {
            if (SecurePlayerPrefs.GetBool("SkinUnlocked_" + skin.m_id, false))
                skin.m_unlocked = true;
        }
    }
    #endregion

    #region Public methods
    public List<PlayerSkinData> GetUnlockedSkinsICanBuy()
    {
        List<PlayerSkinData> skins = new List<PlayerSkinData>();
        foreach (PlayerSkinData skin in StoreManager.Instance.m_skins)
        {
            if (!skin.m_unlocked && skin.m_price <= GameInstance.TotalMoney)
                skins.Add(skin);
        }
        return skins;
    }

    public void SetDefaultSkinToCenter()
    {
        m_centerIndex = StoreManager.Instance.m_currentSkinIndex;
        ShowCenteredSkin();
    }
    #endregion

    #region Buttons
    public void OnNextSkin()
    {
        m_centerIndex = (m_centerIndex + 1) % StoreManager.Instance.m_skins.Count;
        ShowCenteredSkin();
    }

    public void OnPreviousSkin()
    {
        m_centerIndex = (m_centerIndex - 1 + StoreManager.Instance.m_skins.Count) % StoreManager.Instance.m_skins.Count;
        ShowCenteredSkin();
    }

    /// <summary>
    /// A locked skin is bought first when the coins cover its price; otherwise the money blinks
    /// and nothing changes.
    /// </summary>
    public void OnChooseSkin()
    {
        PlayerSkinData skin = StoreManager.Instance.m_skins[m_centerIndex];
        if (!skin.m_unlocked)
        {
            if (skin.m_price > GameInstance.TotalMoney)
            {
                PermanentUI.Instance.OnInsufficientMoney();
                return;
            }
            EventManager.RewardWithCoins(-skin.m_price);
            skin.m_unlocked = true;
            SecurePlayerPrefs.SetBool("SkinUnlocked_" + skin.m_id, true);
        }
        EventManager.Instance.OnSkinChanged(m_centerIndex);
        EventManager.Instance.OnHideMenuAndStore();
    }
    #endregion

    #region Private methods
    /// <summary>
    /// A locked skin shows its price beside the coins, an unlocked one the coins alone.
    /// </summary>
    private void ShowCenteredSkin()
    {
        PlayerSkinData skin = StoreManager.Instance.m_skins[m_centerIndex];
        m_skinNameText.text = skin.m_name;
        if (skin.m_unlocked)
            PermanentUI.Instance.UpdateCurrentMoney(GameInstance.TotalMoney);
        else
            PermanentUI.Instance.UpdateMoneyAndPrice(GameInstance.TotalMoney, skin.m_price);
    }
    #endregion

    #region Managing events
    public void OnShowMenu()
    {
        gameObject.SetActive(false);
    }

    public void OnGameStarted()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Leaving the store centres the current skin again, so the coins show alone.
    /// </summary>
    public void OnHideMenuAndStore()
    {
        SetDefaultSkinToCenter();
        gameObject.SetActive(false);
    }
    #endregion
}
