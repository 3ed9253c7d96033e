/*
 * Each test starts with Play, which leaves any room, empties the room list and rebuilds the scenes
 * through Game.Start. It then runs semicolon-separated commands through Game.Run and checks
 * substrings of the last screen printed. Static state such as PlayerPrefs, playerName, Time and
 * Console output carries over between tests.
 */
using UnityEngine;
using Xunit;
using static Xunit.Assert;

public class GameTests
{
 /// <summary>
 /// Lodge types the room name into text field 1, since the name field is field 0, then clicks the
 /// first Create Room button. Browse waits 3.1 s, which is 100 frames.
 /// </summary>
 const string Lodge = "type 1 Lodge;click Create Room;", Browse = "click Check for available rooms;wait 3.1;";

 static string Play (string commands)
 {
  // Disconnect decrements the current room's count and clears it, so a new test's screen starts
  // with no room line.
  PhotonNetwork.Disconnect ();
  PhotonNetwork.rooms.Clear ();
  Game.Start ();
  return Run (commands);
 }

 static string Run (string commands)
 {
  string screen = "";
  foreach (string command in commands.Split (';'))
   screen = Game.Run (command == "" ? "wait 0" : command);
  return screen;
 }

 [Fact]
 public void NameIsShownAndSavedCutToTwelve ()
 {
  PhotonNetwork.playerName = "Ann";
  Contains ("[Ann]", Play (""));
  // "Hunter of the North" is cut to its first twelve characters, "Hunter of th".
  Contains ("you Hunter of th (", Run ("type 0 Hunter of the North;click Save;" + Lodge));
 }

 [Fact]
 public void CreateRoomJoinsARoomForTenUnlessTheNameIsTaken ()
 {
  Contains ("screen: <crosshair> | Bullets : 30\nroom Lodge 1/10\nyou", Play (Lodge));
  // The name Lodge is already taken, so CreateRoom returns without joining and the menu stays.
  Contains ("Menu", Play ("room Lodge 1 4;" + Lodge));
 }

 [Fact]
 public void RoomsAreCheckedForThreeSecondsThenListed ()
 {
  // 2.9 s is 93 frames, short of the 96 frames in three seconds; the next "wait 0.2" adds 7 frames
  // and passes it.
  Contains ("Checking for available rooms...", Play ("room Camp 2 8;" + Browse.Replace ("3.1", "2.9")));
  Contains ("Rooms :  |  Room Name : Camp\n Players : 2/8 | (Join)", Run ("wait 0.2"));
  Contains ("No Rooms Available", Play (Browse));
  Contains ("Enter Your Name", Run ("key Escape"));
 }

 [Fact]
 public void JoinEntersTheRoomUnlessItIsFull ()
 {
  // "Join 1" is the second Join button, belonging to the full room, so JoinRoom returns and the
  // menu stays. "Join" alone is "Join 0", Camp, whose count rises from 2 to 3.
  Contains ("Menu", Play ("room Camp 2 8;room Full 4 4;" + Browse + "click Join 1"));
  Contains ("\nroom Camp 3/8\nyou", Run ("click Join"));
 }

 [Fact]
 public void BackLoadsTheMainMenuWhichDisconnects ()
 {
  Play ("click Back");
  True (GameObject.Find ("MainMenu") && !PhotonNetwork.connected);
 }

 [Fact]
 public void SticksMoveTurnAndAnimate ()
 {
  Contains ("0.5, 0.0, 5.3) health 100 walk 1 weapon R1", Play (Lodge + "move 0 1;wait 1"));
  Contains ("walk -1", Run ("move 0 -1"));
  Contains ("walk 0 weapon R1 fov 60.0 facing (0.1, 0.0, 1.0)", Run ("move 0 0;turn 1 0"));
 }

 [Fact]
 public void ShotHitsTheFirstInLineOrNothing ()
 {
  var heard = new System.IO.StringWriter ();
  System.Console.SetOut (heard);
  Contains ("Bullets : 29\nroom", Play (Lodge + "press Shoot;press Shoot"));
  Contains ("PlayOneShot shot", heard.ToString ());
  Contains ("1.0)\nPig", Run (""));
  Play (Lodge);
  PlayerPrefs.SetInt ("Bullets", 0);
  Contains ("Deer (0.0, 0.0, 5.0) health 100", Run ("wait 0.1;press Shoot"));
  DoesNotContain ("Deer", Run ("press Switch;press Switch;wait 0.5;press Shoot"));
  // The enemy stands at z = 2, nearer than the Deer at 5, so Raycast's nearest hit is the enemy.
  Contains ("(-0.0, 0.0, 2.0) health 0 walk 1\nDeer", Play (Lodge + "enemy 0 2;wait 1;press Shoot"));
  Contains ("Bullets : 29\nroom", Play (Lodge + "turn 1 0;wait 0.5;turn 0 0;press Shoot"));
  Contains ("\nDeer (0.0, 0.0, 5.0) health 100", Run (""));
 }

 [Fact]
 public void SwitchCyclesTheWeaponsAndTheKnifeReachesFiveUnits ()
 {
  Contains ("weapon R2", Play (Lodge + "press Switch"));
  Contains ("Bullets : 30\nroom", Run ("press Switch;press Shoot"));
  Contains ("weapon Knife fov 60.0 facing (0.0, 0.0, 1.0)\nPig (0.0, 0.0, 10.0) health 100", Run ("wait 0.5;press Shoot"));
  Contains ("weapon R1", Run ("press Switch"));
 }

 [Fact]
 public void ZoomNarrowsTheViewAndPitches ()
 {
  Contains ("<zoom crosshair>", Play (Lodge + "press Zoom;turn 0 1;wait 1"));
  Contains ("fov 25.9 facing (0.0, 0.9, 0.4)", Run (""));
  Contains ("<crosshair> |", Run ("press Zoom"));
  Contains ("facing (0.0, 0.0, 1.0)", Run (""));
  Matches ("facing \\(1.0, -?0.0, 0.2\\)", Run ("press Zoom;turn 1 1;wait 0.5;press Zoom"));
 }

 [Fact]
 public void DeathFadesOutAndRespawnsThreeSecondsLater ()
 {
  // 0.12 is four fade passes from zero, 1 - (31/32)^4 ≈ 0.119.
  Matches ("<black 0.12>\nroom Lodge 1/10\nyou.* \\(-?0.5, 0.0, 0.0\\) health 0", Play (Lodge + "hit 100;move 0 1"));
  True (GameObject.Find ("Blood"));
  // Three seconds is 96 frames at the fixed step.
  DoesNotContain ("health 0", Run ("wait 3"));
 }

 [Fact]
 public void OtherPlayersFollowTheirUpdates ()
 {
  Contains ("\nother player (3.0, 0.0, 4.0) health 100 walk 1\n", Play (Lodge + "move 0 1;enemy 3 4;wait 2"));
  var views = Object.FindObjectsOfType (typeof(PhotonView));
  Transform me = ((Component)views[0]).transform;
  // The own hunter, created on joining, comes before the enemy copy made later. An owned view
  // keeps the writing stream it filled this frame.
  Equal (new object[] { CharacterControl.CharacterAnim.Walking, me.position, me.rotation }, ((PhotonView)views[0]).stream);
  False (((PhotonView)views[1]).GetComponent<CharacterAttack> ().cam.enabled);
 }

 [Fact]
 public void HighScoreAndUnlocksStay ()
 {
  Contains ("SCORE : 1000", Play ("load SinglePlayer;score 1000"));
  Run ("score 50");
  // The high score stays at 1000 after the score falls to 50, and both unlock flags remain set.
  Equal (new[] { 1000, 1, 1 }, new[] { PlayerPrefs.GetInt ("HighScore"), PlayerPrefs.GetInt ("hundred"), PlayerPrefs.GetInt ("thousand") });
 }

 [Fact]
 public void SinglePlayerRespawnsWithItsSpawner ()
 {
  // The single-player body dies from 100 damage and is back at a spawn point, x = ±2, with full
  // health after the two frames.
  Matches ("^screen: [^\n]*\nplayer \\(-?2.0, 0.0, 0.0\\) health 100$", Play ("load SinglePlayer;hit 100"));
 }
}
