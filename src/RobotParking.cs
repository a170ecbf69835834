/*
 * When a collider tagged "Player" enters this trigger, the player controls are disabled, the robot
 * is placed at the parked pose, and the level ends with result 1.
 */
using UnityEngine;

public class RobotParking : MonoBehaviour {
  public GameObject robot;
  public GameObject playerControls;
  public Transform parkedPos;
  bool once;
  public LevelManager manager;
  // Start is called before the first frame update
  void Start () {
  }

  // Update is called once per frame
  void Update () {}
  void OnTriggerEnter (Collider collider) {
    if (collider.tag == "Player") {
      playerControls.SetActive (false);
      robot.transform.localPosition = parkedPos.localPosition;
      robot.transform.localRotation = parkedPos.localRotation;

      missionCompleted ();
    }

  }

  void OnTriggerExit (Collider collider) {
    if (collider.tag == "robo") {
    }
  }
  public void missionCompleted () {
    // The once flag ensures levelOver runs a single time, even if the player enters the trigger
    // again.
    if (!once) {
      once = true;
      manager.levelOver (1);
    }
  }
}
