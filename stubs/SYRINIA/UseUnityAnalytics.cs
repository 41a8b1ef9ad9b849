// Stand-in for the analytics service (not the service itself): nothing is sent; each event is
// printed with its values.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UseUnityAnalytics : MonoBehaviour
{
    public static UseUnityAnalytics Instance;

    private void Awake()
    {
        if (!Instance)
            Instance = this;
        else
            Destroy(gameObject);
    }

    public void SendGameOverCustomEvents(Dictionary<string, object> _data)
    {
        Debug.Log("[analytics] game_over " + string.Join(", ", _data.Select(pair => pair.Key + "=" + pair.Value)));
    }

    public void SendButtonClicked(string _buttonName)
    {
        Debug.Log("[analytics] button_clicked " + _buttonName);
    }

    public void SendChallengeSuccessfulEvents(int _challengeId, int _date)
    {
        Debug.Log("[analytics] challenge_successful id=" + _challengeId + ", date=" + _date);
    }
}
