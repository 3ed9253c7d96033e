/*
 * Keeps remote copies of a player in step with the owner. The owner writes its animation state,
 * position and rotation into the Photon stream. Other clients read them and smooth toward the
 * received pose. Every copy plays or stops its Walk animation from characterState.
 */
using UnityEngine;

public class NetworkAnimations : Photon.MonoBehaviour
{
 /// <summary>
 /// Latest received pose, which stays at zero and identity until the first packet arrives.
 /// </summary>
 private Vector3 correctPlayerPos = Vector3.zero;
 private Quaternion correctPlayerRot = Quaternion.identity;

 private CharacterControl controllerScript;

 public void Start()
 {
  controllerScript = GetComponent (typeof(CharacterControl)) as CharacterControl;
 }

 public void Update()
 {
  if (!photonView.isMine)
  {
   // A factor of 5 times deltaTime at 50 fps closes 10% of the remaining gap each frame.
   transform.position = Vector3.Lerp (transform.position, correctPlayerPos, Time.deltaTime * 5);
   transform.rotation = Quaternion.Lerp (transform.rotation, correctPlayerRot, Time.deltaTime * 5);
  }

  if (controllerScript.characterState == CharacterControl.CharacterAnim.Idle)
  {
   animation ["Walk"].speed = 0;
   animation.Stop ("Walk");
  }

  if (controllerScript.characterState == CharacterControl.CharacterAnim.Walking)
  {
   animation ["Walk"].speed = 1;
   animation.CrossFade ("Walk");
  }
  
  if (controllerScript.characterState == CharacterControl.CharacterAnim.WalkingBack)
  {
   animation ["Walk"].speed = -1;
   animation.CrossFade ("Walk");
  }

 }

 public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
 {
  // The read order must match this write order: state, position, rotation.
  if (stream.isWriting)
  {
   stream.SendNext (controllerScript.characterState);
   stream.SendNext (transform.position);
   stream.SendNext (transform.rotation);
  }
  else
  {
   controllerScript.characterState = (CharacterControl.CharacterAnim)stream.ReceiveNext ();
   correctPlayerPos = (Vector3)stream.ReceiveNext ();
   correctPlayerRot = (Quaternion)stream.ReceiveNext ();
  }
 }
}
