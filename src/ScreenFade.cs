/*
 * Runs a timed fade. createScreenEffect darkens the image toward black for 2.5 s, then nowFadeOut
 * eases it toward clear for 2.5 s, and finally transparency hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenFade : MonoBehaviour {
  public bool black;
  public bool transparent;
  public Image FadeImg;
  public Image transparentImage;
  // Start is called before the first frame update
  void Start () {
  }

  // Update is called once per frame
  void Update () {
    if (black) {
      // Each frame the colour covers a fraction of the remaining gap, so it eases in without a
      // fixed end. At 60 fps the fade to black closes about 2.5% of the gap per frame.
      FadeImg.color = Color.Lerp (FadeImg.color, Color.black, 1.5f * Time.deltaTime);
    }
    if (transparent) {
      FadeImg.color = Color.Lerp (FadeImg.color, Color.clear, .25f * Time.deltaTime);
    }

  }

  public void createScreenEffect () {
    FadeImg.gameObject.SetActive (true);
    transparent = false;
    black = true;
    Invoke ("nowFadeOut", 2.5f);
  }

  public void nowFadeOut () {
    black = false;
    transparent = true;
    Invoke ("transparency", 2.5f);
  }

  public void transparency () {
    transparent = false;
    FadeImg.gameObject.SetActive (false);
  }
}
