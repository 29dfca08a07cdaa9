/*
 * Keeps the pet's weight in grams in PlayerPrefs, between 1000 and 3000, together with the time it
 * last changed, and maps the weight to the player's scale. SetPlayerScaleAndDispDialog chooses one
 * outcome. It applies a loss when hunger is 0 or stress is at least 100, and otherwise growth from
 * the elapsed time. A dialog appears only for a change of at least one gram.
 */
using UnityEngine;

public class GrowManager : MonoBehaviour {
  private const int DEFAULT_SIZE = 1000;
  private const int MAX_SIZE = 3000;
  private const float DEFAULT_SCALE = 0.5f;
  private const float MAX_SCALE = 1f;
  private const string LAST_SIZE_SAVE_DATE_SAVE_KEY = "LAST_SIZE_SAVE_DATE_SAVE_KEY";
  private const string SIZE_SAVE_KEY = "SIZE_SAVE_KEY";

  public GameObject player;
  public UnityEngine.UI.Text sizeText;
  private AppManager appManager;
  private StressManager stressManager;
  private FoodManager foodManager;

  void Awake() {
    appManager = GameObject.FindObjectOfType<AppManager>();
    stressManager = GameObject.FindObjectOfType<StressManager>();
    foodManager = GameObject.FindObjectOfType<FoodManager>();
  }
  public void SetPlayerScaleAndDispDialog() {
    if (foodManager.GetHungryParam() <= 0) {
      int loseSize = this.GetLoseSize();
      this.DispLoseDialog(loseSize, "おなかが減りすぎたようです……。\nこれからはこまめにエサをあげましょう。");
    } else if (stressManager.GetStressParam() >= 100) {
      int loseSize = this.GetLoseSize();
      this.DispLoseDialog(loseSize, "ストレスが溜まりすぎたようです……。\nこれからはこまめにさんぽに連れて行ってあげましょう。");
    } else {
      int growSize = this.GetGrowSize();
      this.DispGrowDialog(growSize);
    }
  }
  private void DispGrowDialog(int growSize) {
    if (growSize < 1) {
      return;
    }
    string player_name = GameObject.FindObjectOfType<Player> ().GetPlayerName();
    string title = player_name + "が成長しました！";
    string body = "見ていなかった間に\n" + growSize + "グラム\n大きくなりました！";
    Dialog.ShowNormalDialog(title, body);
  }

  private void DispLoseDialog(int loseSize, string dialogText) {
    if (loseSize < 1) {
      return;
    }
    string player_name = GameObject.FindObjectOfType<Player> ().GetPlayerName();
    string title = player_name + "が" + loseSize + "グラム痩せてしまいました……";
    Dialog.ShowNormalDialog(title, dialogText);
  }

  public void UpdateSizeText () {
    sizeText.text = GetSize().ToString() + "グラム";
  }
  public void UpdatePlayerScale() {
    float scale = this.GetScaleFromSize(this.GetSize());
    float myScale = scale;
    // A flipped player keeps its size but is mirrored through a negative x scale.
    if (player.GetComponent<Player>().isFlip) {
      myScale *= -1;
    }
    player.transform.localScale = new Vector3(myScale, scale, scale);
  }
  private int GetGrowSize() {
    int size = this.GetSize();
    if (size >= MAX_SIZE) {
      // At the cap the stamp is still refreshed, so time spent at full size never counts toward
      // later growth.
      TimeManager.updateLastSaveDate(LAST_SIZE_SAVE_DATE_SAVE_KEY);
      return 0;
    }
    double passedSec = TimeManager.getPassedSecFromLastSaveDate(LAST_SIZE_SAVE_DATE_SAVE_KEY);
    // Growth is 2000 grams per 365 days, about 5.48 per day, or one gram per 15768 seconds. Less
    // time than that gives 0 and leaves the stamp, so the time keeps building.
    int growSize = (int)(passedSec / (60 * 60 * 24 * 365) * 2000);
    if (growSize > 0) {
      int newSize = size + growSize;
      newSize = Mathf.Clamp(newSize, DEFAULT_SIZE, MAX_SIZE);
      this.SetSize(newSize);
      TimeManager.updateLastSaveDate(LAST_SIZE_SAVE_DATE_SAVE_KEY);
    }
    return growSize;
  }
  private int GetLoseSize(int losePer = 25) {
    int size = this.GetSize();
    if (size <= DEFAULT_SIZE) {
      TimeManager.updateLastSaveDate(LAST_SIZE_SAVE_DATE_SAVE_KEY);
      return 0;
    }
    // Loss happens at most once per 24 hours since the last stamp, and inside that window nothing
    // changes.
    if (TimeManager.getPassedSecFromLastSaveDate(LAST_SIZE_SAVE_DATE_SAVE_KEY) < 60 * 60 * 24) {
      return 0;
    }
    // Removes a quarter of the weight above the base. For example, 2000 gives (2000 − 1000) × 25 /
    // 100 = 250, leaving 1750. Integer division means 1003 loses 0.
    int loseSize = (size - DEFAULT_SIZE) * losePer / 100;
    if (loseSize > 0) {
      int newSize = size - loseSize;
      newSize = Mathf.Clamp(newSize, DEFAULT_SIZE, MAX_SIZE);
      this.SetSize(newSize);
      TimeManager.updateLastSaveDate(LAST_SIZE_SAVE_DATE_SAVE_KEY);
    }
    return loseSize;
  }
  private float GetScaleFromSize(int size) {
    // For example, 2000 grams is halfway, so rate is 0.5 and the scale is 0.75, between 0.5 at
    // 1000 and 1.0 at 3000.
    float rate = (float)(size - DEFAULT_SIZE) / (MAX_SIZE - DEFAULT_SIZE);
    return DEFAULT_SCALE + rate * (MAX_SCALE - DEFAULT_SCALE);
  }

  private int GetSize() {
    return PlayerPrefs.GetInt(SIZE_SAVE_KEY, DEFAULT_SIZE);
  }
  private void SetSize(int size) {
    PlayerPrefs.SetInt(SIZE_SAVE_KEY, size);
    PlayerPrefs.Save();
  }
  public void Initialize() {
    this.SetSize(DEFAULT_SIZE);
    TimeManager.updateLastSaveDate(LAST_SIZE_SAVE_DATE_SAVE_KEY);
  }
}
