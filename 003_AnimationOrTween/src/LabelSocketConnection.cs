/*
 * Polls the network controller once a second from enabling onward and shows either the connected
 * or the disconnected object to match websocket availability.
 */
using UnityEngine;

public class LabelSocketConnection : MonoBehaviour {
    public GameObject connected;

    public GameObject disconected;

    void OnEnable()
    {
        InvokeRepeating("IM_OnSessionStateChanged", 0, 1);
    }

    public void IM_OnSessionStateChanged()
    {
        connected.SetActive(NetworkController.Instance.IsWSAvailable);
        disconected.SetActive(!NetworkController.Instance.IsWSAvailable);
    }
}
