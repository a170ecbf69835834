/*
 * Builds small scenes on the stub engine and steps PlayerLoop to check each level script through
 * the effects it leaves: panel and camera flags, Image values, transform poses, PlayerPrefs
 * entries and WheelCollider settings. Each test starts from PlayerLoop.Clear, directly or through
 * Manager, because the scene list, pending Invokes and clock are static and would otherwise carry
 * over. Frames advances a fixed step many times, while single PlayerLoop.Run calls with large
 * steps place one check just before and one just after an Invoke falls due. Collisions are
 * delivered by SendMessage, since the stub has no physics.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class LevelTests {
  /// <summary>
  /// Time.time is summed in float, so a step of 0.1 drifts slightly; the countdown checks stay 0.3
  /// s or more away from the 125 s mark.
  /// </summary>
  static void Frames (int count, float deltaTime = 1 / 60f) {
    for (int i = 0; i < count; i++) {
      PlayerLoop.Run (deltaTime);
    }
  }

  // A new scene with a LevelManager, its two panels inactive.
  static LevelManager Manager () {
    // Clear resets the clock and timeScale but leaves PlayerPrefs,
    // Application.internetReachability and the quitting event as earlier tests left them.
    PlayerLoop.Clear ();
    LevelManager manager = new GameObject ("LevelManager").AddComponent<LevelManager> ();
    manager.levelComplete = new GameObject ("Complete");
    manager.levelFailed = new GameObject ("Failed");
    manager.levelComplete.SetActive (false);
    manager.levelFailed.SetActive (false);
    return manager;
  }

  static Transform Place (string name, Vector3 position, Transform parent = null) {
    Transform transform = new GameObject (name).transform;
    // The parent is set while the new object is still at the origin, so the position set next
    // becomes the local offset under an unrotated parent; Zone relies on this to keep its numbers
    // local.
    transform.parent = parent;
    transform.position = position;
    return transform;
  }

  static LevelManager Countdown () {
    LevelManager manager = Manager ();
    LevelTimer timer = new GameObject ("Timer").AddComponent<LevelTimer> ();
    timer.levelTime = 125;
    timer.manager = manager;
    timer.timerText = new GameObject ("TimerText");
    timer.timerText.AddComponent<Text> ();
    return manager;
  }

  [Fact]
  public void CountdownFailsTheLevelAtZero () {
    LevelManager manager = Countdown ();
    // 57 frames of 0.1 s put the clock at 5.7 s of the 125.
    Frames (57, 0.1f);
    Assert.Equal ("2: 0", GameObject.Find ("TimerText").GetComponent<Text> ().text);
    // 1247 frames in all reach 124.7 s and leave the level running; ten more reach 125.7 s and
    // fail it.
    Frames (1190, 0.1f);
    Assert.False (LevelManager.isOver);
    Frames (10, 0.1f);
    Assert.True (LevelManager.isOver);
    Assert.True (manager.levelFailed.activeSelf);

    // A mission completed first leaves no failed panel when the time runs out.
    manager = Countdown ();
    // One frame first runs LevelManager.Start, which clears the static isOver; a levelOver called
    // before that frame would have its isOver reset by Start.
    Frames (1);
    manager.levelOver (1);
    // 130 s passes the 125 s mark, yet the failed panel must stay off once a result is in.
    Frames (1300, 0.1f);
    Assert.False (manager.levelFailed.activeSelf);
  }

  [Fact]
  public void NoInternetPausesTheGame () {
    // Clear sets timeScale to 1, so 0.5 is set afterwards and becomes the scale the watcher must
    // give back.
    PlayerLoop.Clear ();
    RectTransform dialog = new GameObject ("Dialog").AddComponent<RectTransform> ();
    dialog.gameObject.SetActive (false);
    NoInternetConnection watcher = new GameObject ("NoInternet").AddComponent<NoInternetConnection> ();
    watcher.nointernetDialog = dialog;
    new GameObject ("SecondNoInternet").AddComponent<NoInternetConnection> ();
    Time.timeScale = 0.5f;
    Frames (1);
    // The second watcher is gone from the scene list after the first frame.
    Assert.Null (GameObject.Find ("SecondNoInternet"));

    Application.internetReachability = NetworkReachability.NotReachable;
    Frames (1);
    // Captured after the frame that sees no connection; with timeScale at 0 each later frame adds
    // 0 × 1/60, so Time.time stays put.
    float time = Time.time;
    Frames (10);
    // Reachability is static and untouched by Clear, so it is restored before any assert that
    // could end the test.
    Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    Assert.True (dialog.gameObject.activeSelf);
    Assert.Equal (0, Time.timeScale);
    Assert.Equal (time, Time.time);
    Frames (1);
    Assert.False (dialog.gameObject.activeSelf);
    Assert.Equal (0.5f, Time.timeScale);

    bool quit = false;
    // The handler stays subscribed to the static event after this test.
    Application.quitting += () => quit = true;
    watcher.Quit_button_click ();
    Assert.True (quit);
  }

  // A parking zone on a turned deck.
  static Parking Zone (bool final, string vehicleTag) {
    LevelManager manager = Manager ();
    Parking parking = new GameObject ("Zone").AddComponent<Parking> ();
    parking.gameObject.AddComponent<BoxCollider> ();
    parking.manager = manager;
    parking.final = final;
    parking.save = true;
    parking.Truck = new GameObject ("Truck");
    parking.Truck.AddComponent<Animation> ();
    parking.parent = new GameObject ("Deck");
    // Placed under a deck that is not yet turned, so their local positions are exactly (0,2,1) and
    // (0,2,-3).
    parking.parkedPos = Place ("ParkedPos", new Vector3 (0, 2, 1), parking.parent.transform);
    parking.roboFinalPos = Place ("RoboFinalPos", new Vector3 (0, 2, -3), parking.parent.transform);
    parking.roboFinalPos.localRotation = new Quaternion (0, 1, 0, 0);
    // Turns the deck 90° about y after placing its children: local (0,2,1) then lies at world
    // (1,2,0), the position asserted for the parked vehicle.
    parking.parent.transform.rotation = new Quaternion (0, 0.7071068f, 0, 0.7071068f);
    parking.vehicle = new GameObject ("Vehicle") { tag = vehicleTag };
    parking.vehicle.AddComponent<Rigidbody> ();
    parking.vehicle.AddComponent<BoxCollider> ();
    parking.robot = new GameObject ("Robot");
    parking.parkingImage = new GameObject ("ParkingImage").AddComponent<Image> ();
    parking.slide = new GameObject ("Slide");
    parking.changeBtton = new GameObject ("ChangeButton");
    parking.parkingObjs = new[] { new GameObject ("ParkingSprite") };
    parking.parkingObjs[0].AddComponent<SpriteRenderer> ();
    // Starts disabled so the assert after parking shows the zone turned it on.
    new GameObject ("TruckCamera").AddComponent<Camera> ().enabled = false;
    return parking;
  }

  [Fact]
  public void TruckParking () {
    Parking parking = Zone (false, "body");
    GameObject vehicle = parking.vehicle;
    Collider body = vehicle.GetComponent<BoxCollider> ();
    // A collider tagged Enemy leaves the change button showing.
    parking.gameObject.SendMessage ("OnTriggerEnter", new GameObject ("Car") { tag = "Enemy" }.AddComponent<BoxCollider> ());
    Assert.True (parking.changeBtton.activeSelf);
    parking.gameObject.SendMessage ("OnTriggerEnter", body);
    Frames (2);
    Assert.False (parking.changeBtton.activeSelf);
    parking.gameObject.SendMessage ("OnTriggerExit", body);
    Frames (1);
    // Leaving the zone resets the fill to 0 and brings the button back.
    Assert.Equal (0, parking.parkingImage.fillAmount);
    Assert.True (parking.changeBtton.activeSelf);

    parking.gameObject.SendMessage ("OnTriggerEnter", body);
    Frames (1);
    // One frame of fill gives 0.01, so 101 more frames carry it to 1 and the vehicle parks.
    Assert.Equal (0.01f, parking.parkingImage.fillAmount, 3);
    Frames (101);
    Assert.True (vehicle.GetComponent<Rigidbody> ().isKinematic);
    Assert.Same (parking.parent.transform, vehicle.transform.parent);
    Assert.Equal ("(1.00, 2.00, 0.00)", vehicle.transform.position.ToString ());
    Assert.Equal (parking.parkedPos.rotation.y, vehicle.transform.rotation.y, 4);
    Assert.Same (parking.parent.transform, parking.robot.transform.parent);
    Assert.Equal ("(0.00, 2.00, -3.00)", parking.robot.transform.localPosition.ToString ());
    Assert.Equal (1, parking.robot.transform.localRotation.y);
    Assert.False (parking.slide.activeSelf);
    Assert.False (parking.parkingImage.gameObject.activeSelf);
    Assert.True (GameObject.Find ("TruckCamera").GetComponent<Camera> ().enabled);
    Assert.False (parking.parkingObjs[0].GetComponent<SpriteRenderer> ().enabled);
    Assert.False (parking.GetComponent<BoxCollider> ().enabled);
    // save = true on this zone writes player = 1.
    Assert.Equal (1, PlayerPrefs.GetInt ("player"));

    Animation truck = parking.Truck.GetComponent<Animation> ();
    // Single large steps bracket the delays: Up starts between 1.9 s and 2.1 s after those frames,
    // and the complete panel appears between 6.3 s and 6.6 s.
    PlayerLoop.Run (1.9f);
    Assert.False (truck.IsPlaying ("Up"));
    PlayerLoop.Run (0.2f);
    Assert.True (truck.IsPlaying ("Up"));
    PlayerLoop.Run (4.2f);
    Assert.False (parking.manager.levelComplete.activeSelf);
    PlayerLoop.Run (0.3f);
    Assert.True (parking.manager.levelComplete.activeSelf);

    // The final zone completes 1.5 s after parking, with no "Up" and no TruckCamera.
    parking = Zone (true, "Player");
    parking.gameObject.SendMessage ("OnTriggerEnter", parking.vehicle.GetComponent<BoxCollider> ());
    Frames (102);
    // PlayerPrefs survives Clear, so reading 0 rather than the earlier 1 shows the final zone
    // wrote its own value.
    Assert.Equal (0, PlayerPrefs.GetInt ("player", 5));
    PlayerLoop.Run (1.3f);
    Assert.False (parking.manager.levelComplete.activeSelf);
    PlayerLoop.Run (0.3f);
    Assert.True (parking.manager.levelComplete.activeSelf);
    Assert.False (parking.Truck.GetComponent<Animation> ().IsPlaying ("Up"));
    Assert.False (GameObject.Find ("TruckCamera").GetComponent<Camera> ().enabled);
  }

  [Fact]
  public void RobotParkingCompletesOnce () {
    LevelManager manager = Manager ();
    RobotParking zone = new GameObject ("RobotZone").AddComponent<RobotParking> ();
    zone.manager = manager;
    zone.robot = new GameObject ("Robot");
    zone.playerControls = new GameObject ("PlayerControls");
    zone.parkedPos = Place ("ParkedPos", new Vector3 (1, 2, 3));
    zone.parkedPos.localRotation = new Quaternion (0, 1, 0, 0);
    // Only the Player tag triggers this zone; a body-tagged vehicle leaves the controls on.
    zone.gameObject.SendMessage ("OnTriggerEnter", new GameObject ("Vehicle") { tag = "body" }.AddComponent<BoxCollider> ());
    Assert.True (zone.playerControls.activeSelf);

    Collider player = new GameObject ("Player") { tag = "Player" }.AddComponent<BoxCollider> ();
    zone.gameObject.SendMessage ("OnTriggerEnter", player);
    Assert.False (zone.playerControls.activeSelf);
    // Place without a parent makes local and world equal, so the robot takes parkedPos's pose
    // (1,2,3), turned 180° about y.
    Assert.Equal ("(1.00, 2.00, 3.00)", zone.robot.transform.localPosition.ToString ());
    Assert.Equal (1, zone.robot.transform.localRotation.y);
    Assert.True (manager.levelComplete.activeSelf);
    // The panel is hidden by hand so the second entry can show that the zone acts only once.
    manager.levelComplete.SetActive (false);
    zone.gameObject.SendMessage ("OnTriggerEnter", player);
    Assert.False (manager.levelComplete.activeSelf);
  }

  [Fact]
  public void PathDrawsLinesBetweenItsNodes () {
    PlayerLoop.Clear ();
    GameObject path = new GameObject ("Path");
    for (int i = 1; i <= 3; i++) {
      // Three children at x = 1, 2, 3 give two red lines, from 1 to 2 and from 2 to 3.
      Place ("Node" + i, new Vector3 (i, 0, 0), path.transform);
    }
    path.AddComponent<PathShow> ();
    TextWriter standardOutput = Console.Out;
    StringWriter drawing = new StringWriter ();
    // Gizmos.DrawLine in the stub writes to Console, so the output is captured and the original
    // writer put back before asserting.
    Console.SetOut (drawing);
    path.SendMessage ("OnDrawGizmos");
    Console.SetOut (standardOutput);
    Assert.Equal ("RGBA(1.000, 0.000, 0.000, 1.000) (1.00, 0.00, 0.00) (2.00, 0.00, 0.00)\n"
      + "RGBA(1.000, 0.000, 0.000, 1.000) (2.00, 0.00, 0.00) (3.00, 0.00, 0.00)\n", drawing.ToString ());
  }

  [Fact]
  public void ScreenFadesToBlackAndBack () {
    PlayerLoop.Clear ();
    ScreenFade fade = new GameObject ("ScreenFade").AddComponent<ScreenFade> ();
    fade.FadeImg = new GameObject ("FadeImage").AddComponent<Image> ();
    fade.FadeImg.gameObject.SetActive (false);
    // Started with the image inactive; after 60 frames (1 s) it must be shown and dark, after 290
    // (about 4.8 s) losing alpha, and after 310 (about 5.2 s) off again.
    fade.createScreenEffect ();
    Frames (60);
    Assert.True (fade.FadeImg.gameObject.activeSelf);
    Assert.True (fade.FadeImg.color.r < 0.5f);
    Frames (230);
    Assert.True (fade.FadeImg.color.a < 0.9f);
    Assert.True (fade.FadeImg.gameObject.activeSelf);
    Frames (20);
    Assert.False (fade.FadeImg.gameObject.activeSelf);
  }

  [Fact]
  public void EngineAndCameraButtonsToggle () {
    PlayerLoop.Clear ();
    SpriteChange buttons = new GameObject ("Buttons").AddComponent<SpriteChange> ();
    buttons.onSprite = new Sprite ();
    buttons.offSprite = new Sprite ();
    buttons.engineButton = new GameObject ("EngineButton").AddComponent<Button> ();
    Image image = buttons.engineButton.gameObject.AddComponent<Image> ();
    Animation animation = buttons.engineButton.gameObject.AddComponent<Animation> ();
    // Play() with no name records an empty name, so IsPlaying("") tells playing from stopped in
    // this stub.
    animation.Play ();
    buttons.MainCam = new GameObject ("MainCamera");
    Camera main = buttons.MainCam.AddComponent<Camera> ();
    buttons.innerCam = new GameObject ("InnerCamera");
    Camera inner = buttons.innerCam.AddComponent<Camera> ();
    // One frame lets Start run before the first press.
    Frames (1);

    buttons.change ();
    Assert.Same (buttons.offSprite, image.sprite);
    Assert.False (animation.IsPlaying (""));
    buttons.change ();
    Assert.Same (buttons.onSprite, image.sprite);
    Assert.True (animation.IsPlaying (""));
    buttons.camChange ();
    Assert.True (inner.enabled);
    Assert.False (main.enabled);
    buttons.camChange ();
    Assert.False (inner.enabled);
    Assert.True (main.enabled);
  }

  [Fact]
  public void TrafficCarDrivesThePath () {
    PlayerLoop.Clear ();
    Traffic2 car = new GameObject ("Car").AddComponent<Traffic2> ();
    Rigidbody body = car.gameObject.AddComponent<Rigidbody> ();
    body.mass = 500;
    car.com = new GameObject ("Com").transform;
    car.wheelColliders = new WheelCollider[4];
    for (int i = 0; i < 4; i++) {
      car.wheelColliders[i] = new GameObject ("Wheel" + i).AddComponent<WheelCollider> ();
    }
    // From the origin facing +z, the first node (5,0,5) lies 45° to the right; 30 × sin 45° =
    // 21.213, the angle expected on wheels 0 and 1.
    car.paths = new[] { Place ("Node1", new Vector3 (5, 0, 5)), Place ("Node2", new Vector3 (0, 0, 30)), Place ("Node3", new Vector3 (0, 0, 40)) };
    car.maxSpeed = 300;
    car.maxsteer = 30;
    car.brakePower = 2;
    car.delayTime = 3;

    Frames (1);
    Assert.Equal (300, car.wheelColliders[2].motorTorque);
    Assert.Equal (300, car.wheelColliders[3].motorTorque);
    Assert.Equal (21.213f, car.wheelColliders[0].steerAngle, 3);
    Assert.Equal (21.213f, car.wheelColliders[1].steerAngle, 3);
    car.currentindex = 0;
    // Turning the car 90° about y makes it face +x, so the same node is now 45° to its left and
    // the angle flips sign.
    car.transform.rotation = new Quaternion (0, 0.7071068f, 0, 0.7071068f);
    Frames (1);
    Assert.Equal (-21.213f, car.wheelColliders[0].steerAngle, 3);
    Frames (1);
    Assert.Equal (1, car.currentindex);
    // From (0,0,35) each of the last two nodes is 5 away; the index then steps from 1 to 2 and
    // wraps from the last node back to 0.
    car.transform.position = new Vector3 (0, 0, 35);
    Frames (1);
    Assert.Equal (2, car.currentindex);
    Frames (1);
    Assert.Equal (0, car.currentindex);

    Collider player = new GameObject ("Player") { tag = "Player" }.AddComponent<BoxCollider> ();
    Collider enemy = new GameObject ("Enemy") { tag = "Enemy" }.AddComponent<BoxCollider> ();
    // Braking holds while any collider tagged Player or Enemy is still inside: after the player
    // leaves, the enemy keeps the 2000 brake torque, and it drops to 0 only when the enemy leaves
    // too.
    car.gameObject.SendMessage ("OnTriggerEnter", player);
    car.gameObject.SendMessage ("OnTriggerEnter", enemy);
    car.gameObject.SendMessage ("OnTriggerExit", player);
    Frames (1);
    Assert.All (car.wheelColliders, wheel => Assert.Equal (2000, wheel.brakeTorque));
    car.gameObject.SendMessage ("OnTriggerExit", enemy);
    Frames (1);
    Assert.All (car.wheelColliders, wheel => Assert.Equal (0, wheel.brakeTorque));

    // After delayTime (3 s; 2.9 s is too early, 3.1 s is not) the car is back at its first node
    // with its wheels on.
    car.AccidentHappened ();
    Assert.All (car.wheelColliders, wheel => Assert.False (wheel.enabled));
    Assert.Equal (15, body.mass);
    Assert.Equal (0.3f, body.drag);
    PlayerLoop.Run (2.9f);
    Assert.Equal (15, body.mass);
    PlayerLoop.Run (0.2f);
    Assert.Equal ("(5.00, 0.00, 5.00)", car.transform.position.ToString ());
    Assert.All (car.wheelColliders, wheel => Assert.True (wheel.enabled));
    // Mass comes back as 600, not the 500 set at the start of this test.
    Assert.Equal (600, body.mass);
    Assert.Equal (0, body.drag);
  }
}
