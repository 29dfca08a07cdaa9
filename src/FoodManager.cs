/*
 * Tracks hunger and the food objects on screen. Hunger is stored in PlayerPrefs with a timestamp
 * and falls linearly from 100 to 0 over four days. Each read works out the decay and saves it when
 * the whole-point value changed. PostFood drops food, Food reports when it is eaten, and EatFood
 * adds 10 points after a delay. Once a minute, Update refreshes the percent text unless AppManager
 * is in a waiting or reset state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FoodManager : MonoBehaviour {
  public GameObject  foodPrefab;
  List<GameObject>  foodObjList = new List<GameObject>();
  private float updateIntervalCount;
  public UnityEngine.UI.Text foodText;
  private AppManager appManager;
  private Player player;

  string lastHungryParamUpdateDateSaveKey = "lastHungryParamUpdateDate";
  string hungryParamSaveKey = "hungryParam";
  private float UPDATE_INTERVAL_SEC = 60;//テキストのアップデート間隔
  // Use this for initialization
  void Start () {
    appManager = GameObject.FindObjectOfType<AppManager>();
    player = GameObject.FindObjectOfType<Player>();
  }
  
  // Update is called once per frame
  void Update () {
    updateIntervalCount += Time.deltaTime;
    // In a blocked state the counter is not reset, so the text refreshes on the first frame after
    // the state clears.
    if (updateIntervalCount > UPDATE_INTERVAL_SEC) {
      if (appManager.state == AppManager.STATE.CANT_UPDATE_WAITING || appManager.state == AppManager.STATE.RESET) {
        return;
      }
      updateIntervalCount = 0f;
      this._updateFoodText();
    }
  }
  public void updateFoodText() {
    this._updateFoodText();
  }
  private void _updateFoodText() {
    int hungryParam = this._getHungryParam();
    foodText.text = hungryParam.ToString() + "%";
    if (hungryParam <= 50) {
      foodText.color = Color.red;
    } else {
      foodText.color = Color.black;
    }
  }

  public void PostFood() {
    Vector2 pos = new Vector2 (Random.Range(-2.7f, 2.7f), 6);
    GameObject foodObj = Instantiate (foodPrefab, pos, transform.rotation);
    iTween.MoveTo (foodObj, iTween.Hash (
      "y", Random.Range(-3.4f, 2.4f),
      "easeType", "easeOutBounce",
      "speed", 7f
    ));
    AudioManager.Instance.PlaySe("jump12", 0.8f, 0.6f);
    foodObj.name = "food";
    foodObj.transform.localScale = player.transform.localScale;
    // The food joins the list only when InstantTimer's 0.3 wait ends, so IsFoodExist does not
    // count it before then.
    InstantTimer.Instance.Wait(0.3f, () => {
      this.AddCurrentFood(foodObj);
    });
  }
  private void AddCurrentFood(GameObject foodObj) {
    foodObjList.Add (foodObj);
  }
  public void MinusCurrentFood(GameObject foodObj) {
    foodObjList.Remove (foodObj);
  }
  public void DestroyAllFood() {
    for (int i = 0; i < foodObjList.Count; i++) {
      Destroy (foodObjList[i]);
    }
    foodObjList.Clear ();
  }
  public bool IsFoodExist() {
    return foodObjList.Count > 0;
  }
  public List<GameObject> GetFoodObjList() {
    return foodObjList;
  }
  public void EatFood() {
    StartCoroutine (DelayAddHungryParam ());
    GameObject.FindObjectOfType<Player> ().FoodEatEnd ();
  }
  private IEnumerator DelayAddHungryParam() {
    // After the wait, 10 points are added. If that reaches 100 or more, the walk tutorial opens,
    // though the stored value is clamped to 100.
    yield return new WaitForSeconds(1.6f);
    int hungryParam = this._getHungryParam();
    hungryParam = hungryParam + 10 ;
    this._setSavedHungryParam(hungryParam);
    this._updateFoodText();
    if (hungryParam >= 100) {
      GameObject.FindObjectOfType<WalkManager> ().ShowWalkTutorial ();
    }
  }



  private int _getSavedHungryParam() {
    return PlayerPrefs.GetInt(hungryParamSaveKey, 70);
  }
  private void _setSavedHungryParam(int num, double carriedSec = 0) {
    num = Mathf.Clamp(num, 0, 100);
    PlayerPrefs.SetInt(hungryParamSaveKey, num);
    this._updateLastHungryParamUpdateDateString(carriedSec);
  }
  private void _updateLastHungryParamUpdateDateString(double carriedSec) {
    TimeManager.updateLastSaveDate(this.lastHungryParamUpdateDateSaveKey, carriedSec);
  }
  private double _getPassedSecFromLastHungryParamUpdateDate() {
    return TimeManager.getPassedSecFromLastSaveDate(this.lastHungryParamUpdateDateSaveKey);
  }

  private int _getHungryParam() {
    double passedSec = this._getPassedSecFromLastHungryParamUpdateDate();
    int savedHungryParam = this._getSavedHungryParam();
    // One point lasts 345600 / 100 = 3456 seconds. For example, 70 saved with 10000 seconds passed
    // gives 2.89 points, truncated to 2, so the result is 68.
    int hungryParam = savedHungryParam - (int)(passedSec / this._getDeathHungrySeconds() * 100);
    hungryParam = Mathf.Max(hungryParam, 0);
    // Saving restamps the time, keeping the part of a point already passed, so each decay counts
    // from the last change; unchanged values keep the old stamp so partial progress builds up.
    if (hungryParam != savedHungryParam) {
      // In that example, 10000 % 3456 = 3088 seconds are carried into the new stamp.
      this._setSavedHungryParam(hungryParam, passedSec % (this._getDeathHungrySeconds() / 100));
    }
    return hungryParam;
  }
  public int GetHungryParam() {
    return this._getHungryParam();
  }

  private double _getDeathHungrySeconds() {
    double sec = 60d * 60d * 24d * 4;
    return sec;
  }

  /// <summary>
  /// Returns the seconds until hunger falls to per. At 70 with per 30 that is 40 × 3456 = 138240
  /// seconds. A per above the current value gives a negative result.
  /// </summary>
  public double getHungryNoticeSeconds(int per) {
    int hungryPer = this._getHungryParam();
    int shortagePer = hungryPer - per;
    double sec = this._getDeathHungrySeconds() / 100 * shortagePer;
    return sec;
  }

  /// <summary>
  /// Sets 70, the same value read when nothing is saved, and restamps the time.
  /// </summary>
  public void Initialize() {
    this._setSavedHungryParam(70);
  }
}
