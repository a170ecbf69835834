using UnityEngine;
using UnityEngine.UI;

public class LevelTimer : MonoBehaviour {
  public int levelTime;
  public LevelManager manager;
  public GameObject timerText;
  int timeShow;
  // Start is called before the first frame update
  void Start () {
  }

  // Update is called once per frame
  void Update () {
    // Seconds left in whole seconds, e.g. levelTime 125 after 5.7 s gives 120, shown below as "2:
    // 0" with no zero padding.
    timeShow = levelTime - ((int) Time.timeSinceLevelLoad);
    timerText.GetComponent<Text> ().text = (timeShow / 60).ToString () + ": " + (timeShow % 60).ToString ();
    // Fires only on the frame where exactly zero is left; isOver stops it firing again.
    if (!LevelManager.isOver && LevelManager.isStarted && !LevelManager.isPaused && timeShow == 0) {
      LevelManager.isOver = true;
      timeUp ();
    }
  }

  public void timeUp () {
    manager.levelOver (3);
  }
}
