using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stress grows linearly from the time of the last save, reaching 100% after 7 days, and is stored
/// as an integer percentage from 0 to 100.
/// </summary>
public class StressManager : MonoBehaviour {
	public Text stressText;
	private float updateIntervalCount = 0;

	private AppManager appManager = null;
	private Player player = null;

	private string lastStressParamUpdateDateSaveKey = "lastStressParamUpdateDate";
	private string stressParamSaveKey = "stressParam";

	private float UPDATE_INTERVAL_SEC = 60;

	// Use this for initialization
	void Start () {
		this.appManager = FindObjectOfType<AppManager>();
		this.player = FindObjectOfType<Player>();

	}
	
	// Update is called once per frame
	void Update () {
		this.updateIntervalCount += Time.deltaTime;
		if (updateIntervalCount > UPDATE_INTERVAL_SEC) {
			// While the app is in these states the counter keeps running past the interval, so the
			// text refreshes on the first frame after the state clears.
			if (this.appManager.state == AppManager.STATE.CANT_UPDATE_WAITING || this.appManager.state == AppManager.STATE.RESET) {
				return;
			}
			this.updateIntervalCount = 0;
			this._updateStressText ();
		}
	}

	public void updateStressText (){
		_updateStressText ();
	}

	void _updateStressText (){
		int currentStressParam = this._getStressParam();
		this.stressText.text = currentStressParam.ToString() + "%";

		if (currentStressParam >= 50) {
			this.stressText.color = Color.red;
		} else {
			this.stressText.color = Color.black;
		}
	}

	public int GetStressParam(){
		return this._getStressParam ();
	}

	int _getSavedStressParam(){
		return PlayerPrefs.GetInt (this.stressParamSaveKey, 30); //初期30%
	}
	void _setSavedStressParam (int num, double carriedSec = 0){
		// Every save also stamps the update time, less carriedSec already passed toward the next
		// percent, which resets the baseline for elapsed-time growth.
		num = Mathf.Clamp (num, 0, 100);
		PlayerPrefs.SetInt (this.stressParamSaveKey, num);
		this._updateLastStressParamUpdateDateString (carriedSec);
	}

	void _updateLastStressParamUpdateDateString(double carriedSec){
		TimeManager.updateLastSaveDate (this.lastStressParamUpdateDateSaveKey, carriedSec);
	}

	double _getPassedSecFromLastStressParamUpdateDate(){
		return TimeManager.getPassedSecFromLastSaveDate (this.lastStressParamUpdateDateSaveKey);
	}

	int _getStressParam(){
		double passedSec = this._getPassedSecFromLastStressParamUpdateDate ();
		int saveParam = this._getSavedStressParam ();

		// One percent is 6048 seconds, so 1 day (86400 s) adds 14%. Truncation keeps partial
		// percents from being added.
		int nowParam = saveParam + (int)((passedSec / this._getDeathStressSeconds ()) * 100);
		nowParam = Mathf.Clamp (nowParam, 0, 100);

		// Saving only on change keeps the timestamp put, so partial progress toward the next
		// percent isn't lost on every read; on a change the part of a percent already passed is
		// kept in the new stamp.
		if (nowParam != saveParam) {
			this._setSavedStressParam (nowParam, passedSec % (this._getDeathStressSeconds () / 100));
		}
		return nowParam;
	}

	double _getDeathStressSeconds(){
		//7日
		double result = 7 * 24 * 60 * 60;

		return result;
	}

	/// <summary>
	/// Seconds until stress reaches per. For per 80 at 30% this is 6048 × 50 = 302400. The result
	/// is negative if stress is already past per.
	/// </summary>
	public double getStressNoticeSeconds(int per){
		int nowPer = this._getStressParam ();
		int perDiff = per - nowPer;

		double result = this._getDeathStressSeconds () / 100 * perDiff;
		return result;
	}

	public void Initialize ()
	{
		this._setSavedStressParam (30);
	}

	public void ClearStress ()
	{
		this._setSavedStressParam (0);
		this._updateStressText ();
	}

}
