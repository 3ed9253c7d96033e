/*
 * Connects to Photon and runs the lobby GUI while no room is joined. The lobby lets the player set
 * a name, create a room or browse and join rooms after a 3-second check. On joining, the character
 * spawns at a random spawn point, and every frame in a room turns on the objects in activates.
 * CharacterHealth sets playerDead and calls SpawnPlayer to respawn.
 */
using UnityEngine;
using System.Collections;

public class NetworkManager : Photon.MonoBehaviour
{
 public Transform[] spawnPoints;
 public int spawnIndex;

 public string myRoomName = string.Empty;
 public string characterName = "Hunter";
 public string playerName = string.Empty;
 public string roomStatus = string.Empty;

 public bool playerDead;

 public Texture BG;

 public GUISkin menu;

 public bool viewingMenu = true;
 public bool viewingRooms;
 public bool checkingRooms;
 public bool creatingRoom;
 public bool hasChecked;

 public Vector2 scrollPos = Vector2.zero;

 /// <summary>
 /// Objects switched on every frame while a room is joined.
 /// </summary>
 public GameObject[] activates;

 public void Start()
 {
  //Connect to the master server
  PhotonNetwork.ConnectUsingSettings("0.1");

  playerName = PhotonNetwork.playerName;
 }

 public IEnumerator OnJoinedRoom()
 {
  // Integer Random.Range leaves out its maximum, so 4 spawn points give an index from 0 to 3.
  spawnIndex =  UnityEngine.Random.Range(0, spawnPoints.Length);
  PhotonNetwork.Instantiate(characterName, spawnPoints[spawnIndex].position, Quaternion.identity, 0);
  yield return new WaitForSeconds(1);
 }

 public void SpawnPlayer()
 {
  // Spawns only when the flag is set and clears it afterwards, so a repeated call adds no second
  // player.
  if(playerDead)
  {
   spawnIndex = UnityEngine.Random.Range(0, spawnPoints.Length);
   PhotonNetwork.Instantiate(characterName, spawnPoints[spawnIndex].position, Quaternion.identity, 0);
   playerDead = false;
  }
 }

 public void Update()
 {  
  // checkingRooms is set by OnGUI on the first visit to the room list.
  if (checkingRooms)
   StartCoroutine (Rooms ());

  if (PhotonNetwork.room != null)
  {
   foreach (GameObject obj in activates)
   {
    obj.active = true;
   }
  }
 }

 public void OnGUI()
 {
  GUI.skin = menu;

  if (PhotonNetwork.room == null)
  {
   GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), BG);
   // An 800 by 300 group offset 200 left and 150 up from centre, which centres its 400-wide box.
   GUI.BeginGroup (new Rect ((Screen.width  / 2) - 200, (Screen.height / 2) - 150, 800, 300));
   GUI.Box (new Rect (0, 0, 400, 300), "Multi-Player Menu");

   if (viewingMenu)
   {
    GUI.Label (new Rect (25, 50, 100, 25), "Enter Your Name : ");
    // Names are capped at 12 characters.
    playerName = GUI.TextField (new Rect (135, 50, 120, 25), playerName, 12);

    if (GUI.Button (new Rect (275, 50, 100, 25), "Save"))
     PhotonNetwork.playerName = playerName;

    GUI.Label (new Rect (25, 150, 100, 25), "Room Name : ");
    myRoomName = GUI.TextField (new Rect (135, 150, 120, 25), myRoomName, 12);

    if (GUI.Button (new Rect (275, 150, 100, 25), "Create Room"))
     PhotonNetwork.CreateRoom (myRoomName, true, true, 10);

    if (GUI.Button (new Rect (100, 225, 200, 50), "Check for available rooms"))
    {
     viewingMenu = false;
     viewingRooms = true;
    }

    if (GUI.Button (new Rect (0, 275, 100, 25), "Back"))
     Application.LoadLevel ("MainMenu");
   }

   if (viewingRooms)
   {   
    // hasChecked is never reset here, so later visits skip the wait.
    if (!hasChecked)
     checkingRooms = true;

    GUI.Label (new Rect (100, 50, 500, 100), roomStatus);

    // The room list is shown only once the check has finished, with a Join button for each room.
    if (!checkingRooms)
    {
     if (PhotonNetwork.GetRoomList ().Length == 0)
      roomStatus = "Available Rooms : " + "No Rooms Available";
     else
     {
      roomStatus = "Available Rooms : ";
      GUILayout.Space (80);
      scrollPos = GUILayout.BeginScrollView(scrollPos, GUILayout.Width(200));

      foreach (RoomInfo game in PhotonNetwork.GetRoomList ())
      {
       GUILayout.BeginVertical ();
       GUILayout.Label (" Room Name : " + game.name + "\n Players : " + game.playerCount + "/" + game.maxPlayers, GUILayout.Width (150));

       GUILayout.Space (20);

       if (GUILayout.Button ("Join", GUILayout.Width (100)))
        PhotonNetwork.JoinRoom (game.name);

       GUILayout.EndVertical ();
      }
      GUILayout.EndScrollView ();
     }
    }

    // Escape returns from the room list to the menu.
    if (Input.GetKeyDown (KeyCode.Escape))
    {
     viewingRooms = false;
     viewingMenu = true;
    }
   }

   GUI.EndGroup ();
  }
 }

 /// <summary>
 /// Shows a checking message, waits 3 seconds, then marks the check done so the list appears.
 /// </summary>
 public IEnumerator Rooms ()
 {
  roomStatus = "Checking for available rooms...";
  yield return new WaitForSeconds (3);
  hasChecked = true;
  checkingRooms = false;
 }
}
