/*
 * Shows a dialog and freezes game time while the device reports no network reachability, then
 * hides the dialog and restores the earlier time scale once reachability returns. One instance
 * persists across scene loads, and the check is skipped entirely in the macOS editor.
 */
using UnityEngine;

public class NoInternetConnection : MonoBehaviour {
  public RectTransform nointernetDialog;
  static NoInternetConnection instance;
  float cachetimescale;
  bool internetDisconnected = false;

  // Use this for initialization
  void Start () {
    // The first instance keeps itself across scenes, and any later copy, such as one in a reloaded
    // scene, destroys its own object.
    if (instance == null) {
      instance = this;
      DontDestroyOnLoad (this.gameObject);
    } else {
      Destroy (this.gameObject);
    }
  }

  //Update Calls every frame
  void Update () {
    if (Application.platform != RuntimePlatform.OSXEditor) {
	      if (CheckInternetConnection () && internetDisconnected==false) {
    	    nointernetDialog.gameObject.SetActive (true);
          // The current scale is saved before it is set to zero, so the value in effect when the
          // dialog opened, for example a slowed 0.5, is the one restored on reconnection.
          cachetimescale = Time.timeScale;
    	    internetDisconnected = true;
          Time.timeScale=0;
    	}

	      if (CheckInternetConnection () == false && internetDisconnected==true) {
          if(nointernetDialog.gameObject.activeSelf == true)
          {
            nointernetDialog.gameObject.SetActive (false);
            Time.timeScale = cachetimescale;
            internetDisconnected = false;
          }
    	}
    }
  }

  public void Quit_button_click () {
    Application.Quit ();
  }

  //Method for Internet connection Check
  public bool CheckInternetConnection () {
    // True means the network is unreachable, so Update reads true as disconnected.
    return Application.internetReachability == NetworkReachability.NotReachable;
  }
}
