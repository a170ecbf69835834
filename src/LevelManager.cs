using UnityEngine;

public class LevelManager : MonoBehaviour {
  public static bool isOver, isStarted, isPaused;
  public GameObject levelComplete;
  public GameObject levelFailed;

  // Static fields outlive a level, so each level sets them when it begins.
  void Start () {
    isOver = false;
    isStarted = true;
  }

  // 1 is a completed mission; any other reason (3 is time up) fails the level.
  public void levelOver (int reason) {
    isOver = true;
    if (reason == 1) {
      levelComplete.SetActive (true);
    } else {
      levelFailed.SetActive (true);
    }
  }
}
