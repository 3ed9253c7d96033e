// The host's part (Unity and the scene files in the game): builds the scenes, runs typed commands.
using System;
using TouchControlsKit;
using UnityEngine;
using static PhotonNetwork;
using static UnityEngine.Application;
using static UnityEngine.Object;

/// <summary>
/// Game objects are built directly in code and driven one frame at a time by the Unity stub, with
/// typed commands standing in for touch input.
/// </summary>
public class Game
{
 /// <summary>
 /// The single-player body is built in Start, then taken off the root list when LoadLevel clears
 /// it. It stays out of the scene and is never updated by Frame, so SinglePlayer can hand its
 /// transform to the spawner after each load.
 /// </summary>
 static GameObject player;

 public static void Main ()
 {
  Start ();
  // The first command is "wait 0", which runs no frames and only prints the screen drawn by
  // Start's frame. After that, one command runs per input line until ReadLine returns null at end
  // of input.
  for (string line = "wait 0"; line != null; line = Console.ReadLine ())
   Console.WriteLine (Run (line));
 }

 public static void Start ()
 {
  // The prefab and the player are built before LoadLevel, whose clear of the root list leaves them
  // as templates outside the scene. Indexer assignment, rather than Add, lets the tests call Start
  // again without a duplicate-key error.
  prefabs["Hunter"] = Hunter ();
  player = new GameObject ("Player");
  player.AddComponent<Health> ();
  player.AddComponent<ScoreSystem> ().scoreDisplay = new GUIContent ();
  scenes["Multiplayer"] = Multiplayer;
  scenes["MainMenu"] = () => new GameObject ("MainMenu").AddComponent<Disconnect> ();
  scenes["SinglePlayer"] = SinglePlayer;
  // The scene builders must be registered first, because LoadLevel looks them up by name. The
  // Frame after it runs each new behaviour's Start and draws the first screen.
  LoadLevel ("Multiplayer");
  Frame ();
 }

 static GameObject Make (string name, float x, Transform parent = null)
 {
  var made = new GameObject (name);
  if (parent)
  {
   parent.children.Add (made.transform);
   made.transform.parent = parent;
   // Children are reached only through their parent in FindObjectsOfType. Left on the root list, a
   // child would also be found as a root and updated twice per frame.
   GameObject.scene.Remove (made);
  }
  made.transform.localPosition = new Vector3 (x, 0, 0);
  return made;
 }

 /// <summary>
 /// This builds the networked player template that PhotonNetwork.Instantiate copies. Fields
 /// pointing at parts inside this tree, such as the camera and weapons, are remapped to the clone's
 /// own parts when it is copied.
 /// </summary>
 static GameObject Hunter ()
 {
  var hunter = Make ("Hunter", 0);
  hunter.tag = "Player";
  hunter.AddComponent<CharacterController> ();
  hunter.AddComponent<Animation> ();
  hunter.AddComponent<AudioSource> ();
  var view = Make ("Camera", 0, hunter.transform).transform;
  var fade = view.gameObject.AddComponent<fadeOut> ();
  fade.enabled = false;
  fade.black = new Texture { name = "black" };
  var attack = hunter.AddComponent<CharacterAttack> ();
  // A single Camera component on the child serves both CharacterAttack and CharacterControl.
  attack.cam = hunter.AddComponent<CharacterControl> ().cam = view.gameObject.AddComponent<Camera> ();
  attack.canShoot = true;
  attack.smallCrosshair = new Texture { name = "crosshair" };
  attack.zoomCrosshair = new Texture { name = "zoom crosshair" };
  attack.shootSound = new AudioClip { name = "shot" };
  attack.R1 = Make ("R1", 0, view);
  attack.R2 = Make ("R2", 0, view);
  attack.Knife = Make ("Knife", 0, view);
  attack.flash = Make ("flash", 0, view);
  // Only R1 starts active. Inactive objects and their children are skipped by FindObjectsOfType,
  // and Show reports R1, else R2, else Knife.
  attack.flash.active = attack.R2.active = attack.Knife.active = false;
  var health = hunter.AddComponent<CharacterHealth> ();
  health.cam = view;
  health.blood = new GameObject ("Blood");
  var sync = hunter.AddComponent<NetworkAnimations> ();
  // PhotonView.Update passes its stream to this observed component on each frame it has one.
  hunter.AddComponent<PhotonView> ().observed = sync;
  return hunter;
 }

 static void Multiplayer ()
 {
  var manager = Make ("NetworkManager", 0).AddComponent<NetworkManager> ();
  // Two spawn points sit at x = -0.5 and x = 0.5. GameObject.Find("Spawn") returns the first, at
  // -0.5.
  manager.spawnPoints = new Transform[] { Make ("Spawn", -0.5f).transform, Make ("Spawn", 0.5f).transform };
  manager.BG = new Texture { name = "BG" };
  var controls = Make ("Controls", 0);
  // Because the object is inactive, the pads and buttons under it are neither updated nor found by
  // GameObject.Find until it is activated.
  controls.active = false;
  manager.activates = new GameObject[] { controls };
  foreach (string button in new string[] { "Shoot", "Zoom", "Switch" })
   Make (button, 0, controls.transform).AddComponent<ButtonBase> ();
  Make ("MovePad", 0, controls.transform).AddComponent<JoystickBase> ();
  Make ("RotatePad", 0, controls.transform).AddComponent<JoystickBase> ();
  string[] tags = { "Deer", "Pig", "Bull", "Bear", "Wolf" };
  // The animals stand on the Z axis at 5 * i + 5 in tag order, so Deer is at 5, Pig at 10 and Wolf
  // at 25. Each gets a radius-1 Collider that Raycast can hit.
  for (int i = 0; i < 5; i++)
  {
   var animal = Make (tags[i], 0);
   animal.transform.position = new Vector3 (0, 0, 5 * i + 5);
   animal.tag = tags[i];
   animal.AddComponent<Collider> ();
   animal.AddComponent<Animal> ();
  }
 }

 static void SinglePlayer ()
 {
  var spawner = Make ("playerSpawn", 0).AddComponent<playerSpawn> ();
  spawner.points = new Transform[] { Make ("Point", -2).transform, Make ("Point", 2).transform };
  spawner.Player = player.transform;
  // This is the same flag Health sets on its spawner when the player dies.
  spawner.dead = true;
 }

 public static string Run (string line)
 {
  var word = line.Split (' ');
  int frames = 2, n = 0;
  // n stays 0 unless the line has at least three words and ends in an integer, in which case that
  // last word is an index rather than part of a click caption.
  bool numbered = word.Length > 2 && int.TryParse (word[word.Length - 1], out n);
  switch (word[0])
  {
  // "type i text" sets what the i-th TextField of the next frame returns, and the text may contain
  // spaces.
  case "type": GUI.typed[int.Parse (word[1])] = string.Join (" ", word, 2, word.Length - 2); break;
  // This builds the "caption index" key that GUI.Button looks for. For example, "click Join 1"
  // gives "Join 1", the second Join button, and "click Create Room" gives "Create Room 0". A
  // caption that ends in a number needs an explicit index.
  case "click": GUI.clicks.Add (string.Join (" ", word, 1, word.Length - (numbered ? 2 : 1)) + " " + n); break;
  case "key": Input.keys.Add ((KeyCode)Enum.Parse (typeof(KeyCode), word[1])); break;
  // ButtonDOWN holds only while frameCount equals this value, which is during the first of the two
  // frames run below, since Frame increments frameCount at its end.
  case "press": (GameObject.Find (word[1]).GetComponent (typeof(ButtonBase)) as ButtonBase).pressedFrame = Time.frameCount; break;
  case "move":
  case "turn":
   var stick = GameObject.Find (word[0] == "move" ? "MovePad" : "RotatePad").GetComponent (typeof(JoystickBase)) as JoystickBase;
   // Axis values persist across frames until the next move or turn.
   stick.AxisValueX = float.Parse (word[1]);
   stick.AxisValueY = float.Parse (word[2]);
   break;
  // At the fixed 1/32 s step, "wait 3" runs 96 frames and "wait 0.1" rounds 3.2 up to 4 frames.
  // "wait 0" runs none, and every other command runs two.
  case "wait": frames = (int)Math.Ceiling (float.Parse (word[1]) / Time.deltaTime); break;
  case "load": LoadLevel (word[1]); break;
  case "room": rooms.Add (new RoomInfo { name = word[1], playerCount = int.Parse (word[2]), maxPlayers = int.Parse (word[3]) }); break;
  case "enemy":  // the other player's copy here
   // This reuses the first view not owned here, or else copies the Hunter prefab at the first
   // Spawn. Instantiate marks the copy as owned, so the flag is cleared below.
   var enemy = Array.Find (FindObjectsOfType (typeof(PhotonView)), v => !((PhotonView)v).isMine) as PhotonView
    ?? PhotonNetwork.Instantiate ("Hunter", GameObject.Find ("Spawn").transform.position, Quaternion.identity, 0).GetComponent (typeof(PhotonView)) as PhotonView;
   enemy.isMine = false;
   // The fresh stream queues a walking state, the given X and Z at ground level, and the current
   // rotation. PhotonView.Update hands it to the observed component and, since the view is not
   // owned, drops it after that one frame.
   enemy.stream = new PhotonStream ();
   foreach (object value in new object[] { CharacterControl.CharacterAnim.Walking, new Vector3 (float.Parse (word[1]), 0, float.Parse (word[2])), enemy.transform.rotation })
    enemy.stream.SendNext (value);
   break;
  case "hit":
   // Damage reaches owned networked players through ApplyDamage on their object's components, and
   // single-player bodies through Health.
   foreach (PhotonView v in FindObjectsOfType (typeof(PhotonView)))
    if (v.isMine)
     v.RPC ("ApplyDamage", PhotonTargets.All, float.Parse (word[1]));
   foreach (Health h in FindObjectsOfType (typeof(Health)))
    h.health -= float.Parse (word[1]);
   break;
  case "score":
   foreach (ScoreSystem s in FindObjectsOfType (typeof(ScoreSystem)))
    s.score = int.Parse (word[1]);
   break;
  }
  for (int i = 0; i < frames; i++)
   Frame ();
  // GUI.drawn is cleared before each frame's OnGUI, so the screen shows the last frame run. After
  // "wait 0" it shows the previous command's frame.
  return Show ();
 }

 static string Show ()
 {
  string shown = "screen: " + string.Join (" | ", GUI.drawn);
  if (room != null)
   shown += "\nroom " + room.name + " " + room.playerCount + "/" + room.maxPlayers;
  foreach (PhotonView v in FindObjectsOfType (typeof(PhotonView)))
  {
   var a = v.GetComponent<CharacterAttack> ();
   // Each view must carry CharacterHealth. Reading the "Walk" state creates it at speed 1 if it is
   // absent.
   shown += "\n" + (v.isMine ? "you " + playerName : "other player") + " " + v.transform.position + " health " + v.GetComponent<CharacterHealth> ().health + " walk " + v.animation["Walk"].speed;
   if (v.isMine)
    shown += " weapon " + (a.R1.active ? "R1" : a.R2.active ? "R2" : "Knife") + " fov " + a.cam.fieldOfView.ToString ("0.0") + " facing " + a.cam.transform.forward;
  }
  foreach (Health h in FindObjectsOfType (typeof(Health)))
   shown += "\nplayer " + h.transform.position + " health " + h.health;
  foreach (Animal a in FindObjectsOfType (typeof(Animal)))
   shown += "\n" + a.tag + " " + a.transform.position + " health " + a.health;
  return shown;
 }
}
