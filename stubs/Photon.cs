// Stand-in for Photon Unity Networking (classic API), with the server in this process.
using System.Collections.Generic;
using UnityEngine;

namespace Photon
{
 public class MonoBehaviour : UnityEngine.MonoBehaviour
 {
  public PhotonView photonView { get { return GetComponent<PhotonView> (); } }
 }
}

public enum PhotonTargets { All }

public class PhotonMessageInfo {}

public class PhotonStream : Queue<object>
{
 public bool isWriting;
 public void SendNext (object value) { Enqueue (value); }
 public object ReceiveNext () { return Dequeue (); }
}

public class RoomInfo
{
 public string name;
 public int playerCount, maxPlayers;
}

public class PhotonView : Photon.MonoBehaviour
{
 public bool isMine;
 public Component observed;
 public PhotonStream stream;

 /// <summary>
 /// This stub ignores the target and calls any method of that name on this object's components at
 /// once. PUN instead sends the call to the view on every client and requires the method to be
 /// marked as an RPC.
 /// </summary>
 public void RPC (string methodName, PhotonTargets target, params object[] parameters)
 {
  foreach (Component c in gameObject.components.ToArray ())
   Call (c, methodName, parameters);
 }

 public void Update ()
 {
  if (isMine)
   stream = new PhotonStream { isWriting = true };
  if (stream != null)
   Call (observed, "OnPhotonSerializeView", stream, new PhotonMessageInfo ());
  if (!isMine)
   stream = null;
 }
}

public class PhotonNetwork
{
 public static bool connected;
 public static string playerName;
 public static RoomInfo room;
 public static List<RoomInfo> rooms = new List<RoomInfo> ();
 public static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject> ();

 /// <summary>
 /// The stub connects instantly, whereas PUN connects asynchronously.
 /// </summary>
 public static void ConnectUsingSettings (string gameVersion) { connected = true; }
 public static void Destroy (GameObject target) { Object.Destroy (target); }
 public static RoomInfo[] GetRoomList () { return rooms.ToArray (); }

 public static void Disconnect ()
 {
  if (room != null)
   room.playerCount--;
  room = null;
  connected = false;
 }

 public static void CreateRoom (string roomName, bool isVisible, bool isOpen, int maxPlayers)
 {
  if (rooms.Exists (r => r.name == roomName))
   return;
  rooms.Add (new RoomInfo { name = roomName, maxPlayers = maxPlayers });
  JoinRoom (roomName);
 }

 public static void JoinRoom (string roomName)
 {
  var joined = rooms.Find (r => r.name == roomName);
  if (joined == null || joined.playerCount >= joined.maxPlayers)
   return;
  joined.playerCount++;
  room = joined;
  foreach (Component c in Object.FindObjectsOfType (typeof(Component)))
   Object.Call (c, "OnJoinedRoom");
 }

 public static GameObject Instantiate (string prefabName, Vector3 position, Quaternion rotation, int group)
 {
  var copy = (GameObject)Object.Instantiate (prefabs[prefabName], position, rotation);
  copy.transform.GetComponent<PhotonView> ().isMine = true;
  return copy;
 }
}
