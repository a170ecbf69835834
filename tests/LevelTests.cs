using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class LevelTests {
  static void Frames (int count, float deltaTime = 1 / 60f) {
    for (int i = 0; i < count; i++) {
      PlayerLoop.Run (deltaTime);
    }
  }

  static LevelManager Manager () {
    LevelManager manager = new GameObject ("LevelManager").AddComponent<LevelManager> ();
    manager.levelComplete = new GameObject ("Complete");
    manager.levelFailed = new GameObject ("Failed");
    manager.levelComplete.SetActive (false);
    manager.levelFailed.SetActive (false);
    return manager;
  }

  [Fact]
  public void Countdown () {
    PlayerLoop.Clear ();
    LevelManager manager = Manager ();
    LevelTimer timer = new GameObject ("Timer").AddComponent<LevelTimer> ();
    timer.levelTime = 125;
    timer.manager = manager;
    timer.timerText = new GameObject ("TimerText");
    Text text = timer.timerText.AddComponent<Text> ();
    Frames (57, 0.1f);
    Assert.Equal ("2: 0", text.text);
    Assert.False (LevelManager.isOver);
    Frames (1200, 0.1f);
    Assert.True (LevelManager.isOver);
    Assert.True (manager.levelFailed.activeSelf);
  }
}
