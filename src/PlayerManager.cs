/*
 * Drives the player object: it swaps the skin model under a container and restores
 * PlayerMoveScript fields on reset. It moves the player from SPINNING to MOVING on a tap and to
 * DEAD on a death, where the death type decides whether an animation plays. Revive resets the
 * player and puts it back in orbit around the planet closest in z. The first skin is fetched once
 * StoreManager exists.
 */
using UnityEngine;
using System.Collections;
using SYRINIA.Tools;

public class PlayerManager : MonoBehaviour {

    public static PlayerManager Instance;
    public GameObject m_modelContainer;
    /// <summary>
    /// The skin instance in use; ChangeModel destroys it before making the next one.
    /// </summary>
    public GameObject m_currModel;
    public bool m_jumpAnim = true;

    public PlayerState m_state;
    public GameObject m_takeOffEffectPrefab;


    private void Awake()
    {

        if (!Instance)
            Instance = this;
        else
            Destroy(gameObject);
    }

    private void Start()
    {
        StartCoroutine(GetSkin());
    }

    /// <summary>
    /// Waits frame by frame for StoreManager, because the first skin prefab comes from it.
    /// </summary>
    IEnumerator GetSkin()
    {
        yield return new WaitUntil(() => StoreManager.Instance != null);
        ChangeModel(StoreManager.Instance.GetCurrentSkinPrefab());
    }

    /// <summary>
    /// Shows the model again and restores the death limits, combo, extension distance and facing.
    /// It lets DeathScript reset, plays the default animation if the model has PlayerModelScript,
    /// and finally drops the speed coefficient to 1 or 1.2.
    /// </summary>
    public void Reset()
    {
        if (m_currModel != null)
            m_currModel.SetActive(true);

        GetComponent<PlayerMoveScript>().m_zDeathUpwards = -1f;
        GetComponent<PlayerMoveScript>().m_zDeathDownwards = 1f;
        GetComponent<PlayerMoveScript>().m_currentCombo = GetComponent<PlayerMoveScript>().m_comboResetValue;

        GetComponent<DeathScript>().OnRecreateWorld();

        if (m_currModel != null && m_currModel.GetComponent<PlayerModelScript>() != null)
            m_currModel.GetComponent<PlayerModelScript>().PlayDefaultAnim();

        GetComponent<PlayerMoveScript>().m_extensionDistance = 1.0f;
        ResetRotation();

        ResetInitialSpeed();
        Debug.Log("initial speed coef on revive = " + GetComponent<PlayerMoveScript>().m_speedCoeff);
    }

    private void ResetRotation()
    {
        Vector3 newRotation = transform.eulerAngles;

        // A rotation sense of -1 faces 180 degrees around y; any other value faces 0.
        if (GetComponent<PlayerMoveScript>().m_rotationSens == -1f)
        {
            newRotation[1] = 180f;
        }
        else
        {
            newRotation[1] = 0f;
        }

        transform.eulerAngles = newRotation;
    }

    /// <summary>
    /// A coefficient of 1.5 becomes 1.2, and 1.1 becomes 1. Exactly 1.2 is not greater than 1.2, so
    /// it also becomes 1.
    /// </summary>
    private void ResetInitialSpeed()
    {
        if (GetComponent<PlayerMoveScript>().m_speedCoeff > 1.2f)
            GetComponent<PlayerMoveScript>().m_speedCoeff = 1.2f;
        else
            GetComponent<PlayerMoveScript>().m_speedCoeff = 1f;

    }

    #region Models management
    /// <summary>
    /// Destroys the old model first, then parents the new one under the container with an identity
    /// local transform.
    /// </summary>
    public void ChangeModel(GameObject _newModelPrefab)
    {
        if (m_currModel != null)
            Destroy(m_currModel);

        GameObject newModel = Instantiate(_newModelPrefab);
        m_currModel = newModel;
        newModel.transform.SetParent(m_modelContainer.transform);
        newModel.transform.localPosition = Vector3.zero;
        newModel.transform.localEulerAngles = Vector3.zero;
        newModel.transform.localScale = Vector3.one;
    }
    #endregion

    #region Coroutines

    IEnumerator RoutineRevive()
    {
        // Trails are hidden before the player is moved and shown again one frame later, after the
        // new position is in place.
        m_currModel.GetComponent<PlayerModelScript>().HideTrails();
        Reset();

        // Le joueur passe en mode SPINNING
        m_state = PlayerState.SPINNING;

        // On le remet sur la planète la plus proche
        GameObject closestPlanet = PlanetManager.Instance.GetClosestPlanet(transform.position[2]);
        Vector3 pos = closestPlanet.transform.position;
        pos.z -= closestPlanet.GetComponent<PlanetScript>().GetMidExternalRadius();
        transform.position = pos;

        // Since x and y match the planet, this distance equals the mid external radius.
        float r = Vector3.Distance(transform.position, closestPlanet.transform.position);

        GetComponent<PlayerMoveScript>().m_spinRadius = r;

        GetComponent<PlayerMoveScript>().m_currentPlanet = closestPlanet;

        closestPlanet.GetComponent<PlanetScript>().OnChangeToObstacle();

        yield return null;
        m_currModel.GetComponent<PlayerModelScript>().ShowTrails();
        yield return null;
    }

    #endregion

    public void CreateTakeOffEffect()
    {
        GameObject TakeOffEffect = Instantiate(m_takeOffEffectPrefab);
        TakeOffEffect.transform.position = transform.position;
    }

    #region Managing events
    public void OnRevive()
    {
        StartCoroutine(RoutineRevive());
    }

    public void OnClick()
    {

        // Taps are ignored unless the player is SPINNING, so a tap while MOVING or DEAD does
        // nothing.
        if (m_state == PlayerState.SPINNING)
        {
            // On met à jour les infos mouvement dans MoveScript
            GetComponent<PlayerMoveScript>().OnClick();

            CreateTakeOffEffect();

            // On joue l'anim correspondante
            if (m_currModel != null)
            {
                // A y of -1 in the jump destination means no destination, and the default jump
                // animation plays. Otherwise the animation time is distance / (moveSpeed ×
                // speedCoeff): 6 units at 5 × 1.2 gives 1 second.
                if (GetComponent<PlayerMoveScript>().m_jumpDestination[1] != -1f)
                {
                    // On calcule la vitesse de decalage en fonction de la distance entre les 2 planetes
                    float distance = Vector3.Distance(transform.position, GetComponent<PlayerMoveScript>().m_jumpDestination);
                    float vitesse = GetComponent<PlayerMoveScript>().m_moveSpeed * GetComponent<PlayerMoveScript>().m_speedCoeff;
                    float temps = distance / vitesse;
                    m_currModel.GetComponent<PlayerModelScript>().PlayJump(temps);
                }
                else
                {
                    m_currModel.GetComponent<PlayerModelScript>().PlayJump();
                }
            }

            // Le joueur passe en mode MOVING
            m_state = PlayerState.MOVING;
            GetComponent<PlayerMoveScript>().m_extensionDistance = 1.0f;


            // Etape suivante du tuto ?
            if (TutoManager.Instance != null)
                TutoManager.Instance.OnClick();

            if (PlanetManager.Instance != null)
                PlanetManager.Instance.OnPlayerTakeOff();

            // When this jump is already known to be fatal, the best score is checked and saved,
            // and a screenshot is prepared at takeoff.
            if (GameInstance.WillDieOnThisJump)
            {
                EventManager.Instance.CheckBestScore();
                SettingsTool.UpdateBestScore(GameInstance.BestScore);
                EventManager.Instance.PrepareScreenshot();
            }
        }


    }

    public void OnDie(DeathType _deathType)
    {
        // The DEAD guard makes repeated death calls do nothing after the first.
        if (m_state != PlayerState.DEAD)
        {

            // Le joueur passe en mode DEAD
            m_state = PlayerState.DEAD;

            // CASE_4 skips the animation. CASE_1 also skips it, but reports the animation finished
            // at once, before EventManager hears of the game over. CASE_2, CASE_3 and CASE_5 play
            // the 0.5-second death animation.
            if (_deathType != DeathType.CASE_4)
            {
                // Si on tombe directement dans le trou on joue pas l'anim
                if (_deathType != DeathType.CASE_1)
                    m_currModel.GetComponent<PlayerModelScript>().PlayDeathAnim(0.5f, _deathType);
                else
                    GetComponent<DeathScript>().OnDeathAnimFinished(_deathType);
            }

            // On informe les autres managers
            if (EventManager.Instance != null)
                EventManager.Instance.OnGameOver(_deathType);

            // Suivant le type de mort, on doit pas forcement lancer l'anim puis dire à Death de lancer l'écran
            // de game over. Parfois l'anim est remplacée par l'écran de game over
            if (_deathType == DeathType.CASE_4 || _deathType == DeathType.CASE_3 || _deathType == DeathType.CASE_5)
                GetComponent<DeathScript>().OnDeathAnimFinished(_deathType);

            // On stoppe le déplacement du joueur suivant la bonne case
            if (_deathType == DeathType.CASE_4 || _deathType == DeathType.CASE_2 || _deathType == DeathType.CASE_5)
                StartCoroutine(GetComponent<PlayerMoveScript>().ContinueMove());
        }
    }

    public void OnSkinChanged()
    {
        if (StoreManager.Instance != null)
        {
            GameObject newModelPrefab = StoreManager.Instance.GetCurrentSkinPrefab();
            ChangeModel(newModelPrefab);
        }
    }

    /// <summary>
    /// Forwards the animation's end to DeathScript, the same step OnDie takes directly for the
    /// cases that skip the wait.
    /// </summary>
    public void OnDeathAnimFinished(DeathType _deathType)
    {
        GetComponent<DeathScript>().OnDeathAnimFinished(_deathType);
    }
    #endregion

}
