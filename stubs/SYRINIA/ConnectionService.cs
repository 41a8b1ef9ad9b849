// Stand-in for the internet connection check (not the check itself): it reads this machine's own
// network state and contacts no address.
using UnityEngine;

public class ConnectionService : MonoBehaviour
{
    public static ConnectionService Instance;

    public bool internetConnectionAvailable;

    private void Awake()
    {
        if (!Instance)
            Instance = this;
        else
            Destroy(gameObject);
    }

    public void TestConnection()
    {
        internetConnectionAvailable = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
    }
}
