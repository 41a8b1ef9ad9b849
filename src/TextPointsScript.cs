using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The floating "+gain" text that GameUI creates for each gain. It removes itself after
/// m_lifeTime seconds.
/// </summary>
public class TextPointsScript : MonoBehaviour
{
    public float m_lifeTime = 1f;

    public void ChangeValue(int _gain, GainType _type)
    {
        GetComponent<Text>().text = "+" + _gain;
        StartCoroutine(RoutineRemove());
    }

    IEnumerator RoutineRemove()
    {
        yield return new WaitForSeconds(m_lifeTime);
        Destroy(gameObject);
    }
}
