/// <summary>
/// Disconnects from Photon on any frame where a connection is open.
/// </summary>
public class Disconnect : Photon.MonoBehaviour
{
    public void Update()
    {
   if(PhotonNetwork.connected)
    PhotonNetwork.Disconnect();
    }
}
