// The start's two test scenes, built in code: TestAnim (Space: a jump, then the death animation)
// and TestRotation (turns the short way to its target angle; Q recomputes, S stops).
using System.Collections.Generic;
using UnityEngine;

public static class TestScenes
{
    /// <summary>
    /// Built under an inactive root, so nothing wakes before it is wired; the skin sits under a
    /// Prefabs object that stays inactive.
    /// </summary>
    public static TestAnim BuildAnim()
    {
        GameObject root = new GameObject("Scene");
        root.SetActive(false);
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.transform.SetParent(root.transform);
        prefabs.SetActive(false);

        GameObject skin = new GameObject("Skin-Astronaut");
        skin.transform.SetParent(prefabs.transform);
        PlayerModelScript model = skin.AddComponent<PlayerModelScript>();
        model.m_model = new GameObject("Model");
        model.m_model.transform.SetParent(skin.transform);
        model.m_model.AddComponent<Animator>();
        // The skin has no trails, so the list is left empty.
        model.m_trails = new List<GameObject>();

        // The jump animation plays only with a player whose m_jumpAnim is on.
        GameObject store = new GameObject("Store");
        store.transform.SetParent(root.transform);
        // The store's one skin is unlocked.
        store.AddComponent<StoreManager>().m_skins = new List<PlayerSkinData> { new PlayerSkinData { m_name = "Astronaut", m_prefab = skin, m_unlocked = true } };
        GameObject player = new GameObject("Player");
        player.transform.SetParent(root.transform);
        PlayerManager playerManager = player.AddComponent<PlayerManager>();
        playerManager.m_state = PlayerState.DEAD;
        playerManager.m_modelContainer = new GameObject("ModelContainer");
        playerManager.m_modelContainer.transform.SetParent(player.transform);
        // DeathScript hides the player's model after the death animation ends.
        player.AddComponent<DeathScript>();

        GameObject test = new GameObject("TestAnim");
        test.transform.SetParent(root.transform);
        TestAnim anim = test.AddComponent<TestAnim>();
        anim.m_modelPrefab = skin;
        // The move vector points one unit along z.
        anim.m_moveVector = new Vector3(0f, 0f, 1f);

        root.SetActive(true);
        return anim;
    }

    public static string AnimStatus(TestAnim anim)
    {
        // Walks the current model's PlayerModelScript to the Animator on its m_model, so
        // m_currModel must be set first.
        Animator animator = anim.m_currModel.GetComponent<PlayerModelScript>().m_model.GetComponent<Animator>();
        // A null playing value is shown as "-".
        return "[TestAnim] animation=" + (animator.playing ?? "-") + " speed=" + animator.speed.ToString("0.00") + " position=" + anim.transform.position;
    }

    public static TestRotation BuildRotation()
    {
        GameObject test = new GameObject("TestRotation");
        // Kept inactive until the target angle is in place, so Awake sees 135.
        test.SetActive(false);
        TestRotation rotation = test.AddComponent<TestRotation>();
        rotation.m_angleToReach = 135f;
        test.SetActive(true);
        return rotation;
    }

    public static string RotationStatus(TestRotation rotation)
    {
        return "[TestRotation] angle=" + rotation.m_currentAngle.ToString("0.0") + " target=" + rotation.m_angleToReach.ToString("0.0") + " sens=" + rotation.m_sens + " position=" + rotation.transform.position;
    }
}
