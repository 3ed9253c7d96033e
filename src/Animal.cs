/*
 * The animal removes its object on the first Update where health is at or below zero.
 */
using UnityEngine;

public class Animal : MonoBehaviour
{
 public float health = 100;

 public void Update()
 {
  if (health <= 0)
   Destroy (gameObject);
 }
}
