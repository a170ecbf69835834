/*
 * Draws red editor gizmo lines that join this object's descendant transforms in hierarchy order,
 * as a preview of the path.
 */
using UnityEngine;

public class PathShow : MonoBehaviour {
  public Transform[] Nodes;
    
  void OnDrawGizmos () {
    Nodes = gameObject.GetComponentsInChildren<Transform> ();
    Transform[] pathNodes = System.Array.FindAll (Nodes, delegate (Transform child) {
      // The filter removes the root itself, and also any child that shares its name.
      if (child.name != name) {
        return true;
      } else {
        return false;
      }
    });

    Gizmos.color = Color.red;
    for (int i = 0; i < pathNodes.Length - 1; i++) {
      Gizmos.DrawLine (pathNodes[i].position, pathNodes[i + 1].position);
    }
  }
}
