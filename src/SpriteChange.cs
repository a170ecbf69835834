/*
 * Provides two UI toggles. change flips the engine button between its two sprites and starts or
 * stops its animation, and camChange switches which of two cameras renders.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteChange : MonoBehaviour {
  public Sprite onSprite, offSprite;
  bool isOn;
  bool inner;
  public Button engineButton;
  public GameObject innerCam;
  public GameObject MainCam;
  void Start () {
    isOn = false;
  }

  // Update is called once per frame
  void Update () {
  }

  public void change () {
    // Turning on shows offSprite and stops the button animation, while turning off shows onSprite
    // and plays the animation again.
    if (!isOn) {
      isOn = true;
      engineButton.GetComponent<Image> ().sprite = offSprite;
      engineButton.GetComponent<Animation> ().Stop ();
    } else {
      isOn = false;
      engineButton.GetComponent<Image> ().sprite = onSprite;
      engineButton.GetComponent<Animation> ().Play ();
    }
  }

  public void camChange () {
    // inner starts false, so the first call switches to the inner camera.
    if (!inner) {
      inner = true;
      innerCam.GetComponent<Camera> ().enabled = true;
      MainCam.GetComponent<Camera> ().enabled = false;
    } else {
      inner = false;
      MainCam.GetComponent<Camera> ().enabled = true;
      innerCam.GetComponent<Camera> ().enabled = false;
    }
  }
}
