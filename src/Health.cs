/*
 * At zero health or less, the player flags its spawner's playerSpawn dead and removes its own
 * object.
 */
using UnityEngine;

public class Health : MonoBehaviour
{
 public float health = 100;
 public Transform spawner;

 public void Update()
 {
  if (health <= 0)
  {
   ((playerSpawn)spawner.GetComponent (typeof(playerSpawn))).dead = true;
   Destroy (gameObject);
  }
 }
}
