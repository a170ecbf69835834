/*
 * Fills a progress meter while an object tagged "body" or "Player" stays inside this trigger, and
 * resets it when that object leaves. Once the meter is full, the vehicle and robot are snapped
 * onto the parent at fixed poses, and the parking markers, the slide and this trigger are hidden.
 * The level then ends with result 1, after the truck "Up" animation unless final is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class Parking : MonoBehaviour {
  private bool parked;
  private bool inParking;
  private float progress;
  public Image parkingImage;
  public LevelManager manager;
  public Transform parkedPos;
  public GameObject vehicle;
  public GameObject slide;
  public GameObject Truck;
  public GameObject parent;
  public GameObject robot;
  public Transform roboFinalPos;
  Animation truckAnimation;
  GameObject TruckCamera;
  public GameObject[] parkingObjs;
  public GameObject changeBtton;
  public bool final;
  public bool save;

  void Start () {
    truckAnimation = Truck.GetComponent<Animation> ();
    TruckCamera = GameObject.Find ("TruckCamera");
  }

  // Update is called once per frame
  void Update () {
    if (inParking && !parked) {
      if (progress < 1) {
        // Progress advances per frame rather than per second, so filling takes about 100 frames,
        // roughly 1.7 s at 60 fps.
        progress += 0.01f;
      } else {
        parked = true;
        parkingImage.gameObject.SetActive (false);
        // The vehicle is made kinematic before reparenting so that physics no longer pushes it off
        // the parked pose.
        vehicle.GetComponent<Rigidbody> ().isKinematic = true;
        vehicle.transform.parent = parent.transform;
        vehicle.transform.position = parkedPos.position;
        vehicle.transform.rotation = parkedPos.rotation;
        robot.transform.parent = parent.transform;
        robot.transform.localPosition = roboFinalPos.localPosition;
        robot.transform.localRotation = roboFinalPos.localRotation;

        slide.gameObject.SetActive (false);
        if (!final) {
          TruckCamera.GetComponent<Camera> ().enabled = true;
        }
        foreach (GameObject a in parkingObjs) {
          a.GetComponent<SpriteRenderer> ().enabled = false;
        }
        transform.GetComponent<BoxCollider> ().enabled = false;
        if (!final) {
          // moveUp plays the animation and then calls missionCompleted 4.5 s later, so a non-final
          // spot ends the level about 6.5 s after parking, while a final spot ends it after 1.5 s.
          Invoke ("moveUp", 2);
        } else {
          Invoke ("missionCompleted", 1.5f);
        }
      }

      parkingImage.fillAmount = progress;
    } else {
      // This branch also runs every frame after parking, which keeps the meter at zero.
      parkingImage.fillAmount = 0;
      progress = 0;
    }
  }

  void OnTriggerEnter (Collider collider) {
    if (collider.tag == "body" || collider.tag == "Player") {
      inParking = true;
      // When save is set, the tag that entered is recorded under "player": 1 for "body" and 0 for
      // "Player".
      if (save) {
        if (collider.tag == "body") {
          PlayerPrefs.SetInt ("player", 1);
        } else
          PlayerPrefs.SetInt ("player", 0);
      }
      changeBtton.SetActive (false);
    }
  }

  void OnTriggerExit (Collider collider) {
    if (collider.tag == "body" || collider.tag == "Player") {
      inParking = false;
      changeBtton.SetActive (true);
    }
  }

  public void missionCompleted () {
    manager.levelOver (1);
  }

  void moveUp () {
    truckAnimation.Play ("Up");
    Invoke ("missionCompleted", 4.5f);
  }
}
