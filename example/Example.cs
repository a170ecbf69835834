/*
 * Assembles a parking level from bare game objects on the stub engine, filling each script's
 * fields the way a scene would, then drives PlayerLoop one sixtieth of a second at a time. Every
 * object comes from Make, and the GameObject constructor adds it to the scene list that
 * PlayerLoop.Run walks. The loop delivers the one trigger a physics step would report and prints
 * the timer text once per whole second. It stops when LevelManager.isOver is set or the level's
 * time is used up, and the last line reads which panel levelOver turned on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// Builds one level in code as its scene would, and plays it on the engine's frame loop.
public static class Example {
  /// <summary>
  /// The parent is set before SetActive, and an object made inactive keeps its behaviours out of
  /// PlayerLoop.Run until something activates it.
  /// </summary>
  static GameObject Make (string name, Transform parent = null, bool active = true) {
    GameObject gameObject = new GameObject (name);
    gameObject.transform.parent = parent;
    gameObject.SetActive (active);
    return gameObject;
  }

  public static void Main () {
    LevelManager manager = Make ("LevelManager").AddComponent<LevelManager> ();
    // Both panels start inactive because levelOver shows the result by activating one of them, and
    // the closing line tells them apart by activeSelf.
    manager.levelComplete = Make ("LevelComplete", null, false);
    manager.levelFailed = Make ("LevelFailed", null, false);

    LevelTimer timer = Make ("LevelTimer").AddComponent<LevelTimer> ();
    timer.levelTime = 60;
    timer.manager = manager;
    timer.timerText = Make ("TimerText");
    timer.timerText.AddComponent<Text> ();

    // The dialog starts inactive; in the tests the watcher shows it only while there is no
    // connection.
    Make ("NoInternet").AddComponent<NoInternetConnection> ().nointernetDialog = Make ("NoInternetDialog", null, false).AddComponent<RectTransform> ();

    ScreenFade fade = Make ("ScreenFade").AddComponent<ScreenFade> ();
    fade.FadeImg = Make ("FadeImage", null, false).AddComponent<Image> ();

    SpriteChange spriteChange = Make ("SpriteChange").AddComponent<SpriteChange> ();
    spriteChange.engineButton = Make ("EngineButton").AddComponent<Button> ();
    spriteChange.engineButton.gameObject.AddComponent<Image> ();
    spriteChange.engineButton.gameObject.AddComponent<Animation> ();
    spriteChange.MainCam = Make ("MainCamera");
    spriteChange.MainCam.AddComponent<Camera> ();
    spriteChange.innerCam = Make ("InnerCamera");
    spriteChange.innerCam.AddComponent<Camera> ().enabled = false;
    // Starts disabled; the parking test expects a camera of this name to be enabled once a vehicle
    // has parked.
    Make ("TruckCamera").AddComponent<Camera> ().enabled = false;

    GameObject truck = Make ("Truck");
    truck.AddComponent<Animation> ();
    GameObject deck = Make ("Deck", truck.transform);
    GameObject vehicle = Make ("Vehicle");
    // The parking test parks a vehicle with this tag and ignores one tagged Enemy.
    vehicle.tag = "body";
    vehicle.AddComponent<Rigidbody> ();
    vehicle.AddComponent<BoxCollider> ();
    GameObject robot = Make ("Robot");

    GameObject zone = Make ("ParkingZone");
    zone.AddComponent<BoxCollider> ();
    Parking parking = zone.AddComponent<Parking> ();
    parking.manager = manager;
    parking.Truck = truck;
    parking.parent = deck;
    parking.parkedPos = Make ("ParkedPos", deck.transform).transform;
    parking.roboFinalPos = Make ("RoboFinalPos", deck.transform).transform;
    parking.vehicle = vehicle;
    parking.robot = robot;
    parking.parkingImage = Make ("ParkingImage").AddComponent<Image> ();
    parking.slide = Make ("Slide");
    parking.changeBtton = Make ("ChangeButton");
    parking.parkingObjs = new[] { Make ("ParkingSprite") };
    parking.parkingObjs[0].AddComponent<SpriteRenderer> ();
    parking.save = true;

    RobotParking robotParking = Make ("RobotParkingZone").AddComponent<RobotParking> ();
    robotParking.manager = manager;
    robotParking.robot = robot;
    robotParking.playerControls = Make ("PlayerControls");
    robotParking.parkedPos = Make ("RobotParkedPos").transform;

    GameObject path = Make ("Path");
    path.AddComponent<PathShow> ();
    Traffic2 traffic = Make ("TrafficCar").AddComponent<Traffic2> ();
    traffic.gameObject.AddComponent<Rigidbody> ().mass = 600;
    traffic.com = Make ("Com", traffic.transform).transform;
    traffic.wheelColliders = new WheelCollider[4];
    traffic.paths = new Transform[4];
    for (int i = 0; i < 4; i++) {
      traffic.wheelColliders[i] = Make ("Wheel" + i, traffic.transform).AddComponent<WheelCollider> ();
      traffic.paths[i] = Make ((i + 1).ToString (), path.transform).transform;
      // Lays the four nodes on a 40 by 40 square: i = 0..3 gives x = 0, 40, 40, 0 and z = 20, 20,
      // 60, 60, so in order they go round its corners.
      traffic.paths[i].localPosition = new Vector3 ((i + 1) / 2 % 2 * 40, 0, i / 2 * 40 + 20);
    }
    traffic.maxSpeed = 300;
    traffic.maxsteer = 30;
    traffic.brakePower = 2;
    traffic.delayTime = 3;

    int second = 0;
    // At most 60 × levelTime frames of 1/60 s, which is 3600 frames or 60 s here.
    for (int frame = 1; frame <= 60 * timer.levelTime && !LevelManager.isOver; frame++) {
      PlayerLoop.Run (1 / 60f);
      if (frame == 60) {
        // The vehicle reaches the parking zone, and the physics reports it.
        zone.SendMessage ("OnTriggerEnter", vehicle.GetComponent<BoxCollider> ());
      }
      // Time.time grows by 1/60 each frame, so its truncated value passes a new whole second about
      // every 60 frames and the timer text is printed once per second.
      if ((int) Time.time > second) {
        second = (int) Time.time;
        Console.WriteLine (timer.timerText.GetComponent<Text> ().text);
      }
    }
    // If the loop ran out of frames without a result, nothing is printed.
    if (LevelManager.isOver) {
      Console.WriteLine (manager.levelComplete.activeSelf ? "The level complete panel shows." : "The level failed panel shows.");
    }
  }
}
