/*
 * Runs the walk feature. It shows a cooldown countdown that refreshes about once a second. The
 * walk button opens either a destination menu or a video-ad offer that resets the wait. A chosen
 * walk runs as a chain of fade coroutines and callbacks: fade out, set up the walk scene, fade in,
 * roll for an item, play the walk animation, show the result dialogs, optionally offer a continue,
 * then restore the normal scene in ExecWalkEnd. The cooldown time goes through TimeManager, while
 * unlocked destinations and the continue-video count persist in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Linq;

public class WalkManager : MonoBehaviour {
	/// <summary>
	/// TimeManager key for the start time of the latest walk leg; the remaining cooldown is
	/// measured from it.
	/// </summary>
	private const string LAST_WALK_DATE_SAVE_KEY = "LAST_WALK_DATE_SAVE_KEY";
	/// <summary>
	/// PlayerPrefs key that counts, across sessions, the rewarded videos watched to continue a
	/// walk; only the first one ever grants the item-find boost.
	/// </summary>
	private const string WALK_CONTINUE_VIDEO_COUNT_SAVE_KEY = "WALK_CONTINUE_VIDEO_COUNT_SAVE_KEY";
	/// <summary>
	/// 43200 seconds, so two walks a day at most; the reset dialog text assumes this value.
	/// </summary>
	private const double WALK_ENABLE_INTERVAL_SEC = Define.WALK_INTERVAL_HOUR * 60 * 60;
	/// <summary>
	/// Prefix for per-destination unlock flags; walkId 3 becomes "AVAILABLE_WALK_ID_SAVE_KEY_3",
	/// and a stored 1 means unlocked.
	/// </summary>
	private const string AVAILABLE_WALK_ID_SAVE_KEY = "AVAILABLE_WALK_ID_SAVE_KEY";
	public GameObject walkButtonRemainTextPanel;
	public Text walkButtonRemainText;
	public SpriteRenderer walkBgSpriteRenderer;
	/// <summary>
	/// Hidden for the whole walk and shown again only in ExecWalkEnd.
	/// </summary>
	public GameObject uiCanvas;
	public GameObject nativeAdCanvas;
	/// <summary>
	/// A copy is spawned for each found item and destroyed once the second item dialog closes.
	/// </summary>
	public GameObject starParticlePrefab;

	private AppManager appManager;
	private AdManager adManager;
	private StressManager stressManager;
	private FoodManager foodManager;
	private ItemManager itemManager;
	private Player player;

	private float updateInterval = 1.0f;
    private float timer = 0.0f;
    /// <summary>
    /// Multiplier for the next item roll, where 0 means none. It is set to 10 only after the first
    /// continue video ever, and it is cleared as soon as one roll uses it.
    /// </summary>
    private float tempItemFindPerCoef;
	/// <summary>
	/// Continues granted in the current walk chain. It is reset to 0 when a destination is picked,
	/// and any value above 0 makes IsContinueWalk decline, so each walk gets at most one continue.
	/// </summary>
	private int onedariCount;

	/// <summary>
	/// Caches scene singletons once; every later method dereferences them without null checks, so
	/// each must exist in the scene.
	/// </summary>
	void Awake () {
		appManager = FindObjectOfType<AppManager>();
		adManager = FindObjectOfType<AdManager>();
		stressManager = FindObjectOfType<StressManager>();
		foodManager = FindObjectOfType<FoodManager>();
		itemManager = FindObjectOfType<ItemManager>();
		player = FindObjectOfType<Player>();
	}

	void Start() {
		UpdateButtonText();
	}

	/// <summary>
	/// The timer is zeroed rather than reduced by the interval, so the label refreshes about once a
	/// second and leftover time is dropped.
	/// </summary>
	void Update() {
		timer += Time.deltaTime;
		if (timer >= updateInterval) {
			timer = 0.0f;
			UpdateButtonText();
		}
	}

	private void UpdateButtonText() {
		// The remaining time is clamped at 0. With a 43200 s interval and 40000 s passed, the
		// label reads "0:53:20".
		double raminWalkEnbaleSec = GetRaminWalkEnbaleSec();
		if (raminWalkEnbaleSec == 0) {
			walkButtonRemainTextPanel.SetActive(false);
		} else {
			walkButtonRemainTextPanel.SetActive(true);
			walkButtonRemainText.text = GetRemainTimeDispText(raminWalkEnbaleSec);
		}
	}

	/// <summary>
	/// Truncates to whole seconds, then splits them. For example, 3725.9 becomes 3725, which gives
	/// 1 hour, (3725 % 3600) / 60 = 2 minutes, and 3725 % 60 = 5 seconds, so the text is "1:02:05".
	/// Hours are not padded.
	/// </summary>
	private string GetRemainTimeDispText(double sec) {
		int wholeSec = (int)sec;
		return (wholeSec / 60 / 60).ToString() + ":" + (wholeSec % (60*60) / 60).ToString("D2") + ":" + (wholeSec % 60).ToString("D2");
	}

	public void OnWalkButtonClick() {
		MenuDialog menuDialog = MenuDialog.createInstance();
		List<string> dataList = new List<string>();
		// All destinations are listed in table order so that button positions line up with
		// walkMasterList. Locked ones get a placeholder label and a disabled button.
		if (IsCanGoWalk()) {
			List<WalkMaster> walkMasterList = WalkMasterManager.Instance.GetAll();
			foreach (WalkMaster walkMaster in walkMasterList) {
				if (walkMaster.isDefaultOpen || IsAvailableWalkId(walkMaster.walkId)) {
					dataList.Add(walkMaster.name);
				} else {
					dataList.Add("？？？？？");
				}
			}
			menuDialog.SetData("どこに行きますか？", dataList, true);
			foreach (GameObject button in menuDialog.GetButtonObjList()) {
				// Button names are parsed as 1-based positions, so the button named "1" maps to
				// walkMasterList[0]; a non-numeric name makes int.Parse throw.
				int index = int.Parse(button.name) - 1;
				WalkMaster walkMaster = walkMasterList[index];
				button.GetComponent<Button>().interactable = walkMaster.isDefaultOpen || IsAvailableWalkId(walkMaster.walkId);
			}
			menuDialog.Show((buttonIndex) => {
				Debug.Log("button" + buttonIndex.ToString());
				// Index 0 does nothing; any index n starts walkMasterList[n - 1], using the same
				// 1-based mapping as the button names.
				switch(buttonIndex) {
					case 0:
						break;
					default:
						int walkMasterIndex = buttonIndex - 1;
						WalkMaster walkMaster = walkMasterList[walkMasterIndex];
						// Clears the continue counter so the new walk may be offered one continue.
						onedariCount = 0;
						GoogleAnalytics.Send("/ExecWalk/" + walkMaster.walkId);
						ExecWalk(walkMaster, () => {
							
						});
						break;
				}
			});
		} else {
			bool isVideoReady = adManager.IsVideoAdReady();
			// The reset option is added only when a video ad is ready; otherwise dataList stays
			// empty and only the message is passed.
			if (isVideoReady) {
				dataList.Add("動画を見て\n待ち時間をリセット");
			}
			menuDialog.SetData("さんぽに行けるのは\n半日に一回だけです", dataList, true);
			menuDialog.SetButtonTween(0);
			menuDialog.Show((buttonIndex) => { 
				switch(buttonIndex) {
					case 0:
						GoogleAnalytics.Send("/ResetWalkWaitVideoAd/No");
						break;
					default:
						GoogleAnalytics.Send("/ResetWalkWaitVideoAd/Yes");
						// Nothing happens if the video does not complete. On success, the saved
						// walk date is reset, and after the thank-you dialog the menu reopens so
						// that IsCanGoWalk is checked again.
						adManager.ShowVideoAd((bool result) => {
							if (result == true) {
								ResetLastWalkData();
								Dialog.ShowNormalDialog(
									"ご視聴\nありがとうございました！",
									"待ち時間が\nリセットされました。",
									(result2) => {
										OnWalkButtonClick();
									}
								);
							}
						});
						break;
				}
			});
		}
	}

	/// <summary>
	/// The UI is hidden, the state is set to WALK and the BGM stops before the fade. The scene is
	/// swapped while the screen is black: stress is cleared, the walk date is stamped, the
	/// background changes, food is removed and the player is placed. The item roll runs only after
	/// the fade-in completes. Each continue calls this again, so every leg restarts the cooldown
	/// from its own start.
	/// </summary>
	private void ExecWalk(WalkMaster walkMaster, Action callback) {
		uiCanvas.SetActive(false);
		player.HideFukidashi();
		appManager.state = AppManager.STATE.WALK;
    	AudioManager.Instance.StopBgm();
		StartCoroutine(
			FadeOut(0.5f, delegate() {
				nativeAdCanvas.SetActive(false);
				stressManager.ClearStress();
				UpdateLastWalkDate();
				walkBgSpriteRenderer.gameObject.SetActive(true);
				// The sprite is loaded from Resources under "Sprite/" followed by the
				// destination's bg field.
				walkBgSpriteRenderer.sprite = Resources.Load<Sprite>("Sprite/" + walkMaster.bg);
				foodManager.DestroyAllFood();
				player.SetWalkStartPos();
				StartCoroutine(
					FadeIn(0.5f, delegate() {
						if (FindObjectOfType<BgmManager>().IsCanPlayBgm()) {
							AudioManager.Instance.PlayBgm("walk");
						}
						int itemFindPer = itemManager.GetItemFindPer();
						// When GetWalkIdItemCompNum returns 0 for this walk, the chance becomes
						// 100 and the roll below always succeeds.
						if (itemManager.GetWalkIdItemCompNum(walkMaster.walkId) == 0) {
							// 全部コンプなら
							itemFindPer = 100;
						}
						// Example: a base chance of 20 times 10 gives 200, which every 0..99 roll
						// is below, so an item is certain. The coefficient is then cleared, so
						// only this leg is boosted.
						if (tempItemFindPerCoef > 0) {
							itemFindPer = (int)(itemFindPer * tempItemFindPerCoef);
							tempItemFindPerCoef = 0;
						}
						Debug.Log("itemFindPer:" + itemFindPer);
						// Range(0, 100) yields 0..99, so a chance of 30 succeeds on 30 of the 100
						// values; values of 0 or less never succeed and values of 100 or more
						// always do.
						bool isFindItem = UnityEngine.Random.Range(0, 100) < itemFindPer;
						StartCoroutine(
							player.ExecWalkAnimation(isFindItem, delegate() {
								ShowWalkResultDialog(walkMaster, isFindItem, delegate() {
									// Continuing reruns the full ExecWalk sequence for the same
									// destination; declining ends the walk.
									IsContinueWalk(isFindItem, (bool isContinue) => {
										if (isContinue) {
											ExecWalk(walkMaster, callback);
										} else {
											ExecWalkEnd();
										}
									});
								});
							})
						);
					})
				);
			})
		);
	}

	/// <summary>
	/// A found item is drawn by weight from this destination and added to the inventory. The reward
	/// depends on whether the count just reached 1: a first find gets the new-find bonus, and any
	/// other find gets the normal bonus. Money is credited before any dialog is shown.
	/// </summary>
	private void ShowWalkResultDialog(WalkMaster walkMaster, bool isFindItem, Action callback) {
		int gettedPt = 0;
		if (isFindItem) {
			ItemMaster itemMaster = ItemMasterManager.Instance.GetRandomItem(walkMaster.walkId);
			itemManager.AddItemHaveNum(itemMaster.itemId);
			int itemHaveNum = itemManager.GetItemHaveNum(itemMaster.itemId);
			if (itemHaveNum == 1) {
				gettedPt = Define.ITEM_NEW_FIND_REWARD;
			} else {
				gettedPt = Define.ITEM_NORMAL_FIND_REWARD;
			}
			GameMoney.Add(gettedPt);
			ShowItemFindDialog(itemMaster, itemHaveNum, gettedPt, () => { 
				callback();
			});
		} else {
			gettedPt = Define.WALK_NORMAL_END_REWARD;
			GameMoney.Add(gettedPt);
			ShowNormalResultDialog(gettedPt, () => {
				callback();
			});
		}
	}

	/// <summary>
	/// Shows two dialogs in sequence, the item details and then the points, with the star particle
	/// alive until the second one closes.
	/// </summary>
	private void ShowItemFindDialog(ItemMaster itemMaster, int haveNum, int getPt, Action callback) {
		GameObject starParticle = GameObject.Instantiate(starParticlePrefab);
		string dialogTitle = player.GetPlayerName() + "が\nおとし物を見つけたようです！";
		string dialogBody = string.Empty;
		dialogBody += "【" + itemMaster.name + "】\n";
		// Repeats the star once per rarity point, so rarity 3 gives "★★★"; a negative rarity makes
		// the string constructor throw.
		dialogBody += "レア度:" + new string('★', itemMaster.rarity) + "\n";
		if (haveNum == 1) {
			dialogBody +=  "（新発見!!）";
		} else {
			dialogBody += "（所持数:" + haveNum + "）";
		}
		AudioManager.Instance.PlaySe("item", 1.0f, 1.0f);
		Dialog.ShowNormalDialog(
			dialogTitle,
			dialogBody,
			(result)=>{
				if (haveNum == 1) {
					dialogTitle = "新発見特別ボーナス！";
				} else {
					dialogTitle = "おとし物発見ボーナス！";
				}
				dialogBody = "" + getPt + "pt\n手に入れました！";
				AudioManager.Instance.PlaySe("point", 1.0f, 1.0f);
				Dialog.ShowNormalDialog(
					dialogTitle,
					dialogBody,
					(result2)=>{
						Destroy(starParticle);
						callback();
					}
				);
			}
		);
	}

	/// <summary>
	/// Shows two dialogs in sequence: the stress message first, then the points earned.
	/// </summary>
	private void ShowNormalResultDialog(int getPt, Action callback) {
		string dialogTitle = "さんぽ終了！";
		string dialogBody = player.GetPlayerName() + "の\nストレスがなくなりました！";
		Dialog.ShowNormalDialog(
			dialogTitle,
			dialogBody,
			(result)=>{
				dialogTitle = "さんぽボーナス！";
				dialogBody = "" + getPt + "pt\n手に入れました！";
				AudioManager.Instance.PlaySe("point", 1.0f, 1.0f);
				Dialog.ShowNormalDialog(
					dialogTitle,
					dialogBody,
					(result2)=>{
						callback();
					}
				);
			}
		);
	}

	/// <summary>
	/// Answers false immediately if this walk has already been continued. Otherwise it offers a
	/// continue with 100% chance after an item find and 25% otherwise, and only when a video ad is
	/// ready. The answer is true only when the video finishes.
	/// </summary>
	private void IsContinueWalk(bool isFindItem, Action<bool> callback) {
		bool isContinue = false;
		if (onedariCount > 0) {
			isContinue = false;
			callback(isContinue);
			return;
		}

        // Range(0, 100) gives 0..99. A roll of 25 or more declines, so 75 of the 100 values
        // decline at 25%, and none decline at 100%.
        int onedariPer = isFindItem ? 100 : 25;
        if (UnityEngine.Random.Range(0, 100) >= onedariPer || !adManager.IsVideoAdReady()) {
			isContinue = false;
			callback(isContinue);
			return;
		}

		StartCoroutine(
			player.ExecScroungeAnimaiton(() => {
				MenuDialog menuDialog = MenuDialog.createInstance();
				List<string> dataList = new List<string>();
				string message = player.GetPlayerName() + "はもう少しさんぽを\n続けたがっているようです。";

				dataList.Add("動画を見てさんぽを続ける");
				dataList.Add("帰る\n（次に行けるのは" + Define.WALK_INTERVAL_HOUR + "時間後です）");
				menuDialog.SetData(message, dataList, true);
				// The close button is hidden so the player must pick either the video or going
				// home.
				menuDialog.closeButton.gameObject.SetActive(false);
				menuDialog.SetButtonTween(0);
				menuDialog.Show((buttonIndex) => {
					Debug.Log("button" + buttonIndex.ToString());
					switch(buttonIndex) {
						// Index 1 is the first listed option, the video; every other index,
						// including 0, goes home.
						case 1:
							GoogleAnalytics.Send("/ContinueWalkVideoAd/Yes");
							adManager.ShowVideoAd((bool result) => {
								if (result == true) {
									IncrementWalkContinueVideoCount();
									// The count is checked after the increment, so it equals 1
									// only for the first continue video ever watched, across all
									// launches.
									if (GetWalkContinueVideoCount() == 1) {
										tempItemFindPerCoef = 10;
									}
									isContinue = true;
									// Raising the count makes the next IsContinueWalk call
									// decline, which caps each walk at one continue.
									onedariCount++;
									Dialog.ShowNormalDialog(
										"ご視聴\nありがとうございました！",
										"さんぽを再開します。",
										(result2) => {
											callback(isContinue);
										}
									);
								} else {
									isContinue = false;
									callback(isContinue);
								}
							});
							break;
						default:
							GoogleAnalytics.Send("/ContinueWalkVideoAd/No");
							isContinue = false;
							callback(isContinue);
							break;
					}
				});
			})
		);
	}

	/// <summary>
	/// Cross-fades back to the current home BGM if allowed, then restores the UI, ad canvas, player
	/// position and NORMAL state while the screen is black. The tutorial check runs right after the
	/// fade-in starts, not after it ends. When TutorialManager reports false, the review dialog is
	/// tried, and if that is not shown an interstitial is requested.
	/// </summary>
	private void ExecWalkEnd() {
		if (FindObjectOfType<BgmManager>().IsCanPlayBgm()) {
			AudioManager.Instance.PlayBgmCrossFade(FindObjectOfType<BgmManager>().GetCurrentBgmFileName());
		} 
		StartCoroutine(
			FadeOut (0.5f, delegate() {
				walkBgSpriteRenderer.gameObject.SetActive(false);
				uiCanvas.SetActive(true);
				nativeAdCanvas.SetActive(true);
				player.SetDefaultPos();
				appManager.state = AppManager.STATE.NORMAL;
				StartCoroutine(
					FadeIn (0.5f, delegate() {})
				);
				TutorialManager.Show("shop", (result) => {
					if (!result) {
						bool isReviewDialogShow = appManager.ShowReviewDialog();
						if (!isReviewDialogShow) {
							FindObjectOfType<AdManager>().ShowInst(1, 0);
						}
					}
				});
			})
		);
	}

	/// <summary>
	/// Starts the camera fade to black, waits d seconds of scaled game time, then runs the callback
	/// once the screen is dark.
	/// </summary>
	private IEnumerator FadeOut(float d, Action callback) {
		FindObjectOfType<CameraFade>().StartFade(Color.black, d);
		yield return new WaitForSeconds(d);
		callback();
	}

	/// <summary>
	/// Same as FadeOut but fades to clear, so the callback runs once the scene is visible again.
	/// </summary>
	private IEnumerator FadeIn(float d, Action callback) {
		FindObjectOfType<CameraFade>().StartFade(Color.clear, d);
		yield return new WaitForSeconds(d);
		callback();
	}

	/// <summary>
	/// Shows the walk tutorial only when a walk is available and stress is above 0.
	/// </summary>
	public void ShowWalkTutorial() {
		if (IsCanGoWalk()) {
			if (stressManager.GetStressParam() > 0) {
				TutorialManager.Show("walk", null);
			}
		}
	}

	// 散歩に行けるようになるのにあと何秒必要か？
	private double GetRaminWalkEnbaleSec() {
		// あと何秒必要か？
		return Math.Max(0, WALK_ENABLE_INTERVAL_SEC - TimeManager.getPassedSecFromLastSaveDate(LAST_WALK_DATE_SAVE_KEY));
	}

	/// <summary>
	/// GetRaminWalkEnbaleSec is clamped at 0, so this is true only when the remaining time is
	/// exactly 0.
	/// </summary>
	private bool IsCanGoWalk() {
		return GetRaminWalkEnbaleSec() <= 0;
	}

	/// <summary>
	/// Called while the screen is black in each ExecWalk leg, so the cooldown counts from the start
	/// of the latest leg.
	/// </summary>
	private void UpdateLastWalkDate() {
		TimeManager.updateLastSaveDate(LAST_WALK_DATE_SAVE_KEY);
	}

	public void ResetLastWalkData() {
		TimeManager.resetLastSaveDate(LAST_WALK_DATE_SAVE_KEY);
	}

	/// <summary>
	/// Returns the destinations that are default-open or unlocked in PlayerPrefs, in table order.
	/// </summary>
	public List<WalkMaster> GetAvailableWalkMasterList() {
		List<WalkMaster> returnList = new List<WalkMaster>();
		List<WalkMaster> walkMasterList = WalkMasterManager.Instance.GetAll();
		foreach (WalkMaster walkMaster in walkMasterList) {
			if (walkMaster.isDefaultOpen || IsAvailableWalkId(walkMaster.walkId)) {
				returnList.Add(walkMaster);
			}
		}
		return returnList;
	}

	public bool IsAvailableWalkId(int walkId) {
		// A missing key reads as 0, so a destination counts as unlocked only when the stored value
		// is exactly 1.
		int num = PlayerPrefs.GetInt(GetAvailableWalkIdSaveKey(walkId), 0);
		return num == 1;
	}

	public void SetWalkIdAvailable(int walkId) {
		PlayerPrefs.SetInt(GetAvailableWalkIdSaveKey(walkId), 1);
		// Writes prefs to disk immediately rather than waiting for the app to quit.
		PlayerPrefs.Save();
	}

	private string GetAvailableWalkIdSaveKey(int walkid) {
		return AVAILABLE_WALK_ID_SAVE_KEY + "_" + walkid;
	}

	private int GetWalkContinueVideoCount() {
		return PlayerPrefs.GetInt(WALK_CONTINUE_VIDEO_COUNT_SAVE_KEY, 0);
	}

	/// <summary>
	/// Reads, increments and saves right away, so the count persists between launches.
	/// </summary>
	private void IncrementWalkContinueVideoCount() {
		int num = GetWalkContinueVideoCount() + 1;
		PlayerPrefs.SetInt(WALK_CONTINUE_VIDEO_COUNT_SAVE_KEY, num);
		PlayerPrefs.Save();
	}
}
