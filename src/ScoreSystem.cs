/*
 * Each frame, refreshes the on-screen score label, saves the score as the high score when it beats
 * the stored one, and sets flags for reaching 100 and 1000 points.
 */
using UnityEngine;

[System.Serializable]
public class ScoreSystem : MonoBehaviour {
  public int score;
  public GUIContent scoreDisplay;
  public int getScore;
  public GUISkin scoreSkin;
  public virtual void  Update (){
    achieve ();
    getScore = PlayerPrefs.GetInt ("HighScore");
    scoreDisplay.text = "SCORE : " + score;
    // The strict comparison means a tie leaves the stored high score unchanged.
    if (getScore < score)
      PlayerPrefs.SetInt ("HighScore", score);
  }
  public virtual void  OnGUI (){
    GUI.skin = scoreSkin;
    GUI.Label (new Rect (Screen.width - 100, 0, 200, 50), scoreDisplay);
  }
  public virtual void  achieve (){
    if (score >= 100)
      PlayerPrefs.SetInt ("hundred", 1);
    if (score >= 1000)
      PlayerPrefs.SetInt ("thousand", 1);
  }
  public virtual void  Main (){
  }
}
