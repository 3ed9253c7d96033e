/*
 * Moves the player this client owns with two touch joysticks through a CharacterController and
 * enables the camera only for that owner. The CharacterAnim value it sets in characterState is
 * what NetworkAnimations plays and sends to other clients. Movement stops while CharacterHealth
 * reports the player dead.
 */
using UnityEngine;
using TouchControlsKit;

public class CharacterControl : Photon.MonoBehaviour
{
 public JoystickBase moveJoystick;
 public JoystickBase rotateJoystick;

 private bool isControllable;

 private Vector3 moveDir = Vector3.zero;

 private float speed = 5;
 private float gravity = 20;

 public Camera cam;
 public Transform spine;

 public enum CharacterAnim {Idle, Walking, WalkingBack, Shooting, Dead}
 public CharacterAnim characterState;

 public void Update()
 {
  // dead is read only for the owner; other copies stay uncontrollable anyway.
  bool dead = false;

  if (photonView.isMine)
  {
   dead = ((CharacterHealth)transform.GetComponent (typeof(CharacterHealth))).dead;
   isControllable = true;
   cam.enabled = true;

   // Joysticks are looked up lazily by the scene names "MovePad" and "RotatePad".
   if (!moveJoystick)
    moveJoystick = GameObject.Find ("MovePad").GetComponent (typeof(JoystickBase)) as JoystickBase;

   if (!rotateJoystick)
    rotateJoystick = GameObject.Find ("RotatePad").GetComponent (typeof(JoystickBase)) as JoystickBase;
  }
  else if (!photonView.isMine)
  {
   isControllable = false;
   cam.enabled = false;
  }

  if (isControllable && !dead)
  {
   CharacterController controller = (CharacterController)transform.GetComponent (typeof(CharacterController));
   Vector2 pos = new Vector2 (Mathf.Abs(moveJoystick.AxisValueX), Mathf.Abs(moveJoystick.AxisValueY));
   bool zoom = ((CharacterAttack)transform.GetComponent (typeof(CharacterAttack))).zooming;

   // Input changes direction only on the ground; in the air the last horizontal moveDir is kept
   // while gravity builds up.
   if (controller.isGrounded)
   {
    moveDir = new Vector3 (moveJoystick.AxisValueX, 0, moveJoystick.AxisValueY);
    transform.Rotate (0, rotateJoystick.AxisValueX * 4, 0);

    moveDir = transform.TransformDirection (moveDir);
    moveDir *= speed;

    // The camera pitches only while zoomed; otherwise its pitch is reset to 0 every grounded
    // frame.
    if (zoom)
     cam.transform.Rotate (-rotateJoystick.AxisValueY * 2, 0, 0);
    else if (!zoom)
    {
     Vector3 rot = cam.transform.eulerAngles;
     rot.x = 0;
     cam.transform.eulerAngles = rot;
    }   

   }
   // Pulls y down by 20 times deltaTime each frame, for example -0.4 after one 0.02 s frame;
   // grounded frames rebuild moveDir with y at 0.
   moveDir.y -= gravity * Time.deltaTime;
   controller.Move (moveDir * Time.deltaTime);

   if (moveJoystick.AxisValueY > 0)
   {
    animation ["Walk"].speed = 1;
    characterState = CharacterAnim.Walking;
   }

   // The else-if pairs only with this check, so Idle is chosen only when both stick axes are
   // exactly 0.
   if(moveJoystick.AxisValueY < 0)
   {
    animation ["Walk"].speed = -1;
    characterState = CharacterAnim.WalkingBack;
   }
   
   else if (pos.y == 0 && pos.x == 0)
   {
    animation ["Walk"].speed = 0;
    characterState = CharacterAnim.Idle;
   }
  }
 }
}
