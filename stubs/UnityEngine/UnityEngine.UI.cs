// A plain stand-in for the engine's UI classes, which can't be had here: only the members the scripts call.
namespace UnityEngine.UI {
  public class Image : MonoBehaviour {
    public Color color = new Color (1, 1, 1);
    public float fillAmount;
    public Sprite sprite;
  }

  public class Text : MonoBehaviour {
    public string text;
  }

  public class Button : MonoBehaviour {
  }
}
