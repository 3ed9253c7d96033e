/*
 * Each GUI pass eases alpha toward 1 by a deltaTime fraction and draws the black texture
 * full-screen, restoring GUI.color afterwards; from 0, four passes give 1 - (31/32)^4 ≈ 0.12.
 */
using UnityEngine;

public class fadeOut : MonoBehaviour
{
 public Texture black;
 public float alpha;

 public void OnGUI()
 {
  Color before = GUI.color;
  alpha = Mathf.Lerp (alpha, 1, Time.deltaTime);
  GUI.color = new Color (0, 0, 0, alpha);
  GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), black);
  GUI.color = before;
 }
}
