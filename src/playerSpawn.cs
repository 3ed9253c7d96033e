/*
 * When dead is set, creates Player at a random point, passes this transform to its Health
 * component as the spawner, then clears the flag.
 */
using UnityEngine;

public class playerSpawn : MonoBehaviour
{
 public Transform Player;
 public Transform[] points;
 public int index;
 public bool dead;

 void Update ()
 {
  if(dead)
  {
   index = UnityEngine.Random.Range(0, points.Length);

   Transform newPlayer;
   newPlayer = Instantiate(Player, points[index].position, points[index].rotation) as Transform;
   newPlayer.GetComponent<Health>().spawner = transform;

   dead = false;
  }
 }
}
