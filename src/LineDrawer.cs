using UnityEngine;

/// <summary>
/// The tutorial's aim line: shown from m_from to m_to while the player aims, and hidden when
/// erased.
/// </summary>
public class LineDrawer : MonoBehaviour
{
    public Vector3 m_from;
    public Vector3 m_to;

    public void OnDrawLine(Vector3 _from, Vector3 _to, bool _ok = true)
    {
        m_from = _from;
        m_to = _to;
        gameObject.SetActive(true);
    }

    public void OnEraseLine()
    {
        gameObject.SetActive(false);
    }
}
