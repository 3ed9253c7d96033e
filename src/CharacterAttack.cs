/*
 * Handles shooting for the player this client owns. It reads the shoot, zoom and switch touch
 * buttons, casts a ray from the camera each frame and damages what it hits. Ammo is kept in
 * PlayerPrefs under "Bullets" and reloaded every frame. Player hits go to every client through the
 * ApplyDamage RPC, while animals lose health on this client only. Weapon changes reach all clients
 * through the ChangeGun RPC, and OnGUI draws the crosshair and ammo count.
 */
using UnityEngine;
using TouchControlsKit;

public class CharacterAttack : Photon.MonoBehaviour
{
 public Transform rayOrigin;

 /// <summary>
 /// Result of the last raycast, kept between frames so Update can draw a debug line to its point.
 /// </summary>
 public RaycastHit hit;
 public Camera cam;
 
 public bool hasHit;
 public bool shooting;
 public bool zooming;
 public bool canShoot;

 public float rayDistance = 1000;
 public float weaponDamage = 100;
 public float fireRate = 0.5f;
 /// <summary>
 /// Time before which no new shot is taken; firing at 10.0 with fireRate 0.5 blocks the next shot
 /// until after 10.5.
 /// </summary>
 public float nextFire;

 /// <summary>
 /// Texture that OnGUI draws, chosen in Update: smallCrosshair when not zooming, zoomCrosshair when
 /// zooming.
 /// </summary>
 private Texture Crosshair;
 public Texture smallCrosshair;
 public Texture zoomCrosshair;

 public AudioClip shootSound;
 public GameObject flash;

 public ButtonBase shootGUI;
 public ButtonBase zoomGUI;
 public ButtonBase changeGunGUI;

 public GameObject R1;
 public GameObject R2;
 public GameObject Knife;
 
 /// <summary>
 /// 1 and 2 are the models R1 and R2 and 3 is the knife, which reaches only 5 units and needs no
 /// bullets.
 /// </summary>
 public int weaponNum;

 public int xPos = 100;
 public int yPos = 100;
 public int bullets;

 public GUISkin newSkin;

 private CharacterControl controllerScript;

    public void  Start()
    {
     controllerScript = GetComponent (typeof(CharacterControl)) as CharacterControl;
  
  // Finds the buttons by scene object name, so objects named "Shoot", "Zoom" and "Switch" must
  // exist when Start runs.
  shootGUI = GameObject.Find ("Shoot").GetComponent (typeof(ButtonBase)) as ButtonBase;
  zoomGUI = GameObject.Find ("Zoom").GetComponent (typeof(ButtonBase)) as ButtonBase;
  changeGunGUI = GameObject.Find ("Switch").GetComponent (typeof(ButtonBase)) as ButtonBase;
  
  weaponNum = 1;

  // Raises the stored ammo to at least 30: a stored 12 becomes 30, while 45 is left alone.
  if(PlayerPrefs.GetInt("Bullets") < 30)
  {
  PlayerPrefs.SetInt("Bullets", 30);
  }
 }

 public void Update()
 {
  // Only the owning client shoots and raycasts; the zoom and field-of-view code below runs on
  // every copy.
  if (photonView.isMine)
  {
   // Runs before the raycast so the hit checks use this frame's shooting flag.
   Shooting();

   Ray ray = new Ray(cam.transform.position, cam.transform.forward);
   Debug.DrawLine(ray.origin, hit.point);
   bullets = PlayerPrefs.GetInt("Bullets");

   if(weaponNum == 3)
   {
    rayDistance = 5;
   }
   else
   {
    rayDistance = 1000;
   }

   if (Physics.Raycast (ray, out hit, rayDistance)) 
   {
    // Sends the RPC to all clients so every copy of the target subtracts weaponDamage.
    if (hit.collider.tag == "Player" && shooting)
    {
     PhotonView enemy = hit.collider.gameObject.GetComponent (typeof(PhotonView)) as PhotonView;
     enemy.RPC ("ApplyDamage", PhotonTargets.All, weaponDamage);
    }

    // Animals lose a fixed 100 health, not weaponDamage, and the change is made on this client
    // only.
    if (hit.collider.tag == "Bear" && shooting)
    {
     ((Animal)hit.collider.GetComponent (typeof(Animal))).health -= 100;
    }

    if (hit.collider.tag == "Bull" && shooting)
    {
     ((Animal)hit.collider.GetComponent (typeof(Animal))).health -= 100;
    }

    if (hit.collider.tag == "Deer" && shooting)
    {
     ((Animal)hit.collider.GetComponent (typeof(Animal))).health -= 100;
    }

    if (hit.collider.tag == "Pig" && shooting)
    {
     ((Animal)hit.collider.GetComponent (typeof(Animal))).health -= 100;
    }

    if (hit.collider.tag == "Wolf" && shooting)
    {
     ((Animal)hit.collider.GetComponent (typeof(Animal))).health -= 100;
    }
   }
  }

  // Lerp by Time.deltaTime eases the view; at 60 fps the first zoom step goes from 60 to about
  // 59.17.
  if(!zooming)
  {
   Crosshair = smallCrosshair;
   cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, 60, Time.deltaTime);
  }
  else if(zooming)
  {
   cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, 10, Time.deltaTime);
   Crosshair = zoomCrosshair;
  }
 }

 public void Shooting()
 {
  // Outside the fire window the else branch clears shooting and hides the flash, so a hit counts
  // only on frames that pass this gate.
  if(shootGUI.ButtonDOWN && Time.time > nextFire)
  {
   nextFire = Time.time + fireRate;

   // The knife counts as shooting with no ammo, while a rifle needs at least one bullet.
   shooting = bullets > 0 || weaponNum == 3;

   if(bullets > 0 && weaponNum != 3)
   {
    flash.active = true;
    photonView.RPC("Sound" , PhotonTargets.All);
    // The flash and sound happen even when canShoot is false, but a bullet is spent and saved only
    // when it is true.
    if(canShoot)
    {
    bullets--;
    PlayerPrefs.SetInt("Bullets", bullets);
    }
   }   
  }
  else
  {
   shooting = false;
   flash.active = false;
  } 

  // Flips zooming on each frame that zoomGUI.ButtonDOWN is true.
  if(zoomGUI.ButtonDOWN)
   if (zooming)
    zooming = false;
   else if(!zooming)
    zooming = true;

  if(changeGunGUI.ButtonDOWN)
  {
   // Cycles through 1, 2, 3 and back to 1, then tells every client to swap the model.
   weaponNum++;
   if(weaponNum >3)
    weaponNum = 1;

   photonView.RPC ("ChangeGun", PhotonTargets.All, weaponNum);
  }

  if(bullets <= 0)
   flash.active = false;
 }

    [RPC]

    public void Sound()
    {
    audio.PlayOneShot(shootSound);
    }

    /// <summary>
    /// Sets weaponNum on the receiving copy and turns on exactly one of the three models; a value
    /// outside 1 to 3 leaves all models as they are.
    /// </summary>
    [RPC]

 public void ChangeGun(int num)
 {
  weaponNum = num;
  if(weaponNum==1)
  {
   R1.active = true;
   R2.active = false;
   Knife.active = false;
  }
  
  if(weaponNum==2)
  {
   R1.active = false;
   R2.active = true;
   Knife.active = false;
  }

  if(weaponNum==3)
  {
   R1.active = false;
   R2.active = false;
   Knife.active = true;
  }

 }

 public void OnGUI()
 {
  GUI.skin = newSkin;

  // The zoom crosshair is a centred square 1.8 times the screen height, so on a 1080-pixel screen
  // each side is 1944 pixels and it overflows the screen.
  float crossWidth = Screen.height * 1.8f;

  if(!zooming)
   GUI.DrawTexture (new Rect (Screen.width  / 2 - xPos, Screen.height / 2 - yPos, smallCrosshair.width, smallCrosshair.height), Crosshair);

  if(zooming)
   GUI.DrawTexture (new Rect (Screen.width  * 0.5f - crossWidth * 0.5f , Screen.height * 0.5f - crossWidth * 0.5f, crossWidth, crossWidth), Crosshair);

  // The ammo label is hidden when canShoot is false or the count is zero.
  if(canShoot && bullets != 0)
   GUI.Label (new Rect (Screen.width - 100, 20, 100, 50), "Bullets : " + bullets);
 }
}
