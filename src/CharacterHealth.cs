/*
 * Tracks a player's health, which drops when ApplyDamage arrives by RPC. On the owning client,
 * health at or below 0 shows blood, enables the camera fade and marks the player dead once. After
 * 3 seconds it asks NetworkManager for a new player and destroys this networked object.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class CharacterHealth : Photon.MonoBehaviour
{
 public float health = 100;
 public bool dead;
 public GameObject blood;
 public Transform cam;

 private CharacterControl controllerScript;

    public void Start()
    {
    controllerScript = GetComponent (typeof(CharacterControl)) as CharacterControl;
 }

 public void Update ()
 {
  // The dead flag makes the death steps run once.
  if (photonView.isMine && !dead && health <= 0)
  {
   Instantiate (blood);
   ((fadeOut)cam.GetComponent (typeof(fadeOut))).enabled = true;
   dead = true;
   StartCoroutine (Respawn ());
  }
 }

    [RPC]
 public void ApplyDamage(float weaponDamage)
 {
  Debug.Log ("It Works!");
  health -= weaponDamage;
 }

 public IEnumerator Respawn ()
 {
  yield return new WaitForSeconds (3);
  GameObject netManager = GameObject.Find ("NetworkManager");
  ((NetworkManager)netManager.GetComponent (typeof(NetworkManager))).playerDead = true;
  ((NetworkManager)netManager.GetComponent (typeof(NetworkManager))).SpawnPlayer ();
  PhotonNetwork.Destroy (gameObject);
 }
}
