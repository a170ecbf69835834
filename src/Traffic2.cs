/*
 * Drives an AI car around a loop of waypoints using wheel colliders. Each frame it either
 * throttles or brakes, then steers toward the current waypoint and moves on when within 12 units.
 * Contact with Player or Enemy triggers keeps the brakes on while any of them remain.
 * AccidentHappened disables the wheels and lightens the body, and once delayTime has passed,
 * Update returns the car to its current waypoint with wheels, mass and drag reset.
 */
using System.Collections.Generic;
using UnityEngine;

public class Traffic2 : MonoBehaviour {
  public Transform[] paths;
  List<Transform> newPaths;
  public bool gotaccident { get; set; }
  public string startPoint;
  void Start () {
    // The center of mass comes from the com transform, and it is set again on recovery because
    // AccidentHappened zeroes it.
    GetComponent<Rigidbody> ().centerOfMass = com.localPosition;
  }

  // Update is called once per frame
  void Update () {
    if (!gotaccident) {
      if (!applybrakes) {
        ApplyThrottle ();
      } else {
        ApplyBrakes ();
      }
      Applysteer ();
    } else if (currentTime < Time.time) {
      gotaccident = false;
      // On recovery the car is moved to the waypoint it was heading for, and mass and drag are set
      // to the fixed values 600 and 0.
      transform.position = paths[currentindex].position;
      GetComponent<Rigidbody> ().centerOfMass = com.localPosition;
      foreach (WheelCollider wheel in wheelColliders) {
        wheel.enabled = true;
      }
      GetComponent<Rigidbody> ().mass = 600;
      GetComponent<Rigidbody> ().drag = 0;
    }
  }

  public Transform com;
  public WheelCollider[] wheelColliders;
  public float maxSpeed;
  public float maxsteer;
  private float steerinput;
  public float brakePower;
  public float delayTime;
  private float currentTime;
  public int currentindex;
  void ApplyThrottle () {
    // Only wheels 2 and 3 receive motor torque, and only 0 and 1 are steered, so the array order
    // decides which wheels drive and which steer. All brakes are released here.
    wheelColliders[2].motorTorque = maxSpeed;
    wheelColliders[3].motorTorque = maxSpeed;
    wheelColliders[0].brakeTorque = 0;
    wheelColliders[1].brakeTorque = 0;
    wheelColliders[2].brakeTorque = 0;
    wheelColliders[3].brakeTorque = 0;
  }
  void Applysteer () {
    Vector3 relativevector = transform.InverseTransformPoint (new Vector3 (paths[currentindex].position.x, transform.position.y, paths[currentindex].position.z));
    // This gives the sine of the bearing to the waypoint: a point straight ahead yields 0 and one
    // directly to the right yields 1, so steerAngle ranges from -maxsteer to maxsteer.
    steerinput = relativevector.x / relativevector.magnitude;
    wheelColliders[0].steerAngle = steerinput * maxsteer;
    wheelColliders[1].steerAngle = steerinput * maxsteer;
    // Within 12 units the next waypoint becomes the target, wrapping back to index 0 after the
    // last one.
    if (relativevector.magnitude < 12) {
      currentindex++;
      if (currentindex >= paths.Length) {
        currentindex = 0;
      }
    }
  }
  public bool applybrakes;
  void ApplyBrakes () {
    // Brake torque equals brakePower squared times mass. For example, brakePower 2 on a mass of
    // 600 gives 2 × 1200 = 2400.
    wheelColliders[0].brakeTorque = (brakePower) * (GetComponent<Rigidbody> ().mass * brakePower);
    wheelColliders[1].brakeTorque = (brakePower) * (GetComponent<Rigidbody> ().mass * brakePower);
    wheelColliders[2].brakeTorque = (brakePower) * (GetComponent<Rigidbody> ().mass * brakePower);
    wheelColliders[3].brakeTorque = (brakePower) * (GetComponent<Rigidbody> ().mass * brakePower);

  }
  int vehiclesAhead;
  void OnTriggerEnter (Collider collider) {
    if (collider.tag == "Player" || collider.tag == "Enemy") {
      // vehiclesAhead counts overlapping tagged colliders, so the brakes release only when the
      // last one leaves. For example, if two enter and one exits, the count is 1 and the car keeps
      // braking.
      vehiclesAhead++;
      applybrakes = true;
    }
  }

  void OnTriggerExit (Collider collider) {
    if (collider.tag == "Player" || collider.tag == "Enemy") {
      applybrakes = --vehiclesAhead > 0;
    }
  }
  public void AccidentHappened () {
    gotaccident = true;
    GetComponent<Rigidbody> ().angularVelocity = Vector3.zero;
    GetComponent<Rigidbody> ().velocity = Vector3.zero;
    GetComponent<Rigidbody> ().centerOfMass = Vector3.zero;
    foreach (WheelCollider wheel in wheelColliders) {
      wheel.enabled = false;
    }
    // The light mass and added drag let the body be knocked around while the wheels are off, and
    // currentTime marks when Update will restore it.
    GetComponent<Rigidbody> ().mass = 15;
    GetComponent<Rigidbody> ().drag = 0.3f;
    currentTime = Time.time + delayTime;
  }
  void CreateNewSetUP () {

    newPaths = new List<Transform> ();
    for (int i = 0; i < paths.Length; i++) {
      if (paths[i].name == startPoint) {
        for (int j = i; j < paths.Length; j++) {
          newPaths.Add (paths[j]);
        }
        for (int j = 0; j < int.Parse (startPoint) - 1; j++) {
          newPaths.Add (paths[j]);
        }
      }
    }
  }
}
