/*
 * Builds and runs a shop list on a scroll menu panel, where points are spent on unlocks or earned
 * by watching a video ad or opening an offer wall. UpdateMenuPanel rebuilds every row from
 * scratch: optional extra rows first, then one row per shop master entry. Each row's click goes to
 * a handler that spends or grants points and then calls UpdateMenuPanel again to refresh the
 * labels and the balance. Purchase flags and a first-video flag are kept in PlayerPrefs, so they
 * persist across sessions. Start must run before the panel is shown, because the refresh reads the
 * ad manager cached there.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShopManager : MonoBehaviour
{
	const string SHOP_PURCHASE_STATE_SAVE_KEY = "SHOP_PURCHASE_STATE_SAVE_KEY";
	const string FIRST_VIDEO_DONE_SAVE_KEY = "FIRST_VIDEO_DONE_SAVE_KEY";

	public ScrollMenuPanel shopMenuPanel;
	public GameObject itemMenuSpButtonPrefab;
	public GameObject itemMenuSpButtonPrefab2;

	public GameObject videoRewardResultDialogPrefab;

	AdManager adManager = null;
	/// <summary>
	/// Recomputed on every refresh from the ad manager's wall type; both the row layout and the
	/// click routing depend on it.
	/// </summary>
	public bool isTapJoySet;

	void Start ()
	{
		this.adManager = FindObjectOfType<AdManager> ();
	}
	#region MenuPanel

	public void ShowMenuPanel ()
	{
		this.shopMenuPanel.Show ();
		this.UpdateMenuPanel ();
	}

	void UpdateMenuPanel ()
	{
		// The close callback is attached only once per panel, so repeated refreshes don't stack
		// extra handlers.
		if (!this.shopMenuPanel.isInitialized) {
			this.shopMenuPanel.isInitialized = true;
			this.shopMenuPanel.OnCloseCallback = delegate (){
				FindObjectOfType<AdManager> ().ShowInst (2, 0.2f);
			};
		}


		this.shopMenuPanel.titleText.text = "ショップ";
		this.UpdatePointText ();
		this.shopMenuPanel.headerIconImage.sprite = Resources.Load<Sprite> ("Sprite/icon/shop");
		// Old rows are cleared first because every refresh rebuilds the whole list.
		this.shopMenuPanel.DeleteAllMenuItemObjs ();

		bool otherPresent = false;

		if (this.adManager.IsVideoAdReady()) {

			this.shopMenuPanel.CreateOtherMenuItems(this.itemMenuSpButtonPrefab, 1);
			this.shopMenuPanel.SetButtonTween(0);

			otherPresent = true;
		}

		this.isTapJoySet = FindObjectOfType<AdManager>().GetWallType() == "tapjoy";
		if (this.isTapJoySet){
			this.shopMenuPanel.CreateOtherMenuItems(this.itemMenuSpButtonPrefab2, 1);
			// The offer-wall row sits at position 1 when the video row exists and at position 0
			// otherwise, and the tween index follows that position.
			this.shopMenuPanel.SetButtonTween(!otherPresent ? 0 : 1);
		}

		var shopMasterList = ShopMasterManager.Instance.GetAll ();
		this.shopMenuPanel.CreateMenuItems (shopMasterList.Count);

		// itemsIndex counts only shop rows, so it lags itemIndex by the number of extra rows. For
		// example, with both the video row and the offer-wall row shown, rows 0 and 1 are extras
		// and row 2 takes shopMasterList[0].
		int itemsIndex = 0;
		List<GameObject> itemObjList = this.shopMenuPanel.GetMenuItemObjList ();

		for (int itemIndex = 0; itemIndex < itemObjList.Count; itemIndex++) {
			var container = itemObjList [itemIndex].GetComponent<ScrollItemContainer> ();

			if (itemIndex == 0 && otherPresent) {
				container.mainText.text = "<size=25>★動画を見てポイントゲット！</size>\n15〜1000pt獲得";
				container.subText.text = "再生";
				container.newImageObj.SetActive (false);
				container.rarityText.gameObject.SetActive (false);

				container.mainButtonClickCallback = this.OnVideoAdButtonClick;
			} 
			else if (isTapJoySet && ((otherPresent && itemIndex == 1) || (!otherPresent && itemIndex == 0))){
				container.mainText.text = "<size=25>★お仕事をこなして</size>\nポイント大量ゲット！";
				container.subText.text = "見てみる";
				container.newImageObj.SetActive (false);
				container.rarityText.gameObject.SetActive (false);

				container.mainButtonClickCallback = this.OnTapJoyButtonClick;

			}
			else {
				container.mainText.text = "<size=25>" + shopMasterList [itemsIndex].categoryTitle + "</size>\n" + shopMasterList [itemsIndex].name;
				// An item already bought is labelled as purchased and its button is disabled, so
				// it can't be bought twice from this list.
				if (this.GetShopPurchaseState (shopMasterList [itemsIndex].shopId)) {
					container.subText.text = "購入済み";
					container.button.interactable = false;
				} else {
					container.subText.text = shopMasterList [itemsIndex].price.ToString () + "pt";
				}
				container.newImageObj.SetActive (false);
				container.rarityText.gameObject.SetActive (false);
				container.id = shopMasterList [itemsIndex].shopId;
				container.mainButtonClickCallback = this.OnMenuPanelItemClick;
				itemsIndex++;
			}
		}
	}


	void OnVideoAdButtonClick (int dummyId)
	{
		GoogleAnalytics.Send ("/Shop/PointVideoAdClick");

		// Readiness is checked again at click time because the row was built from an earlier
		// check. If the ad is no longer ready, an error dialog shows and the refresh drops the
		// row.
		if (this.adManager.IsVideoAdReady ()) {
			//動画広告表示
			this.adManager.ShowVideoAd (delegate (bool result) {
				// When the ad reports false, no points are granted and the panel is not refreshed.
				if (result) {
					//ポイント付与
					VideoRewardPointMaster master = null;
					// The first rewarded video uses a fixed result and sets the flag at once;
					// every later one draws a random result.
					if (!this.IsDoneFirstVideo ()) {
						master = VideoRewardPointMasterManager.Instance.GetForceFirstResult ();
						this.SetFirstVideoDone ();
					} else {
						master = VideoRewardPointMasterManager.Instance.GetRandomResult ();
					}
					int resultPt = master.pt;
					GameMoney.Add (resultPt);

					//リザルトダイアログ表示
					var dialogObj = Instantiate (this.videoRewardResultDialogPrefab);
					var dialog = dialogObj.GetComponent<VideoRewardResultDialog> ();
					// The panel refresh waits until the result dialog is closed, and that refresh
					// also updates the shown balance.
					dialog.Show (master, delegate {
						this.UpdateMenuPanel ();
					});
				}
			});

		} else {
			//失敗
			Dialog.ShowNormalDialog ("動画の取得に失敗しました", "時間をおいて再度お試しください", null);
			this.UpdateMenuPanel ();

		}
	}

	void OnTapJoyButtonClick (int dummyId)
	{
		//　TapJoyマネージャ取得
		//  ShowOfferWall呼び出し
		FindObjectOfType<TapJoyManager>().ShowOfferWall();
	}


	void OnMenuPanelItemClick (int shopId)
	{
		var master = ShopMasterManager.Instance.Get (shopId);
		// The balance is checked here so the confirm dialog is skipped when points are short. The
		// points are then spent through GameMoney.Use after confirmation, and if Use returns false
		// nothing is recorded.
		if (GameMoney.Get () < master.price) {
			Dialog.ShowTitleDialog ("ポイントが足りません", null);
		} else {
			string selMessage = master.price.ToString () + "ptで\n" +
				"【" + master.categoryTitle + "・" + master.name + "】\n" +
				"を購入しますか？";

			Dialog.ShowSelectDialog (selMessage, delegate (bool result) {
				if (result) {
					if (GameMoney.Use (master.price)) {
						// The purchase flag is saved before the unlock is applied. A type not
						// listed in the switch still records the purchase but leaves the body text
						// empty.
						this.SetShopPurchaseState (master.shopId, true);

						string title = "【" + master.categoryTitle + "・" + master.name + "】を\n" +
				"購入しました！";
						string body = string.Empty;

						switch (master.type) {
						case "bgm":
							FindObjectOfType<BgmManager> ().SetBgmIdAvailable (master.typeId);
							body = "新しいBGMは\nメニューから選択できます。";
							break;
						case "walk":
							FindObjectOfType<WalkManager> ().SetWalkIdAvailable (master.typeId);
							body = "さんぽに行くときに\n新しい場所を選択できます。";
							break;
						case "trick":
							FindObjectOfType<TrickManager> ().SetTrickIdAvailable (master.typeId);
							body = "体をタップすると\n芸をしてくれます。";
							break;
						case "itemPer":
							// For this type, typeId is the percentage added to the find chance, so
							// a typeId of 5 shows as a 5% increase.
							FindObjectOfType<ItemManager> ().AddItemFindPer (master.typeId);
							body = "おとしもの発見確率が\n" + master.typeId.ToString () + "%アップしました！";
							break;
						case "menu_name":
							// These two cases pass the type string itself, not typeId, to the menu
							// unlock.
							FindObjectOfType<ButtonManager> ().SetAvilableMenu (master.type);
							body = "名前変更は\nメニューから選択できます。";
							break;
						case "menu_watch":
							FindObjectOfType<ButtonManager> ().SetAvilableMenu (master.type);
							body = "鑑賞モードは\nメニューから選択できます。";
							break;
						}

						AudioManager.Instance.PlaySe ("buy", 1f, 1f);
						Dialog.ShowNormalDialog (title, body, null);
						GoogleAnalytics.Send ("/Shop/Purchase/" + master.shopId.ToString ());
						this.UpdateMenuPanel ();
					}
				}
			});
		}
	}

	public void UpdatePointText ()
	{
		this.shopMenuPanel.subText.text = GameMoney.Get ().ToString () + "pt";
	}



	#endregion

	#region ShopPurchaseState
	public bool GetShopPurchaseState (int shopId)
	{
		// A missing key reads as 0, so any item that was never stored counts as not bought.
		return PlayerPrefs.GetInt (this.GetShopPurchaseStateSaveKey (shopId), 0) == 1;
	}

	public void SetShopPurchaseState (int shopId, bool flag)
	{
		int num = flag ? 1 : 0;
		PlayerPrefs.SetInt (this.GetShopPurchaseStateSaveKey (shopId), num);
		PlayerPrefs.Save ();
	}

	string GetShopPurchaseStateSaveKey (int shopId)
	{
		// The key is the prefix, an underscore and the id; for example, shopId 12 gives
		// SHOP_PURCHASE_STATE_SAVE_KEY_12.
		return SHOP_PURCHASE_STATE_SAVE_KEY + "_" + shopId.ToString ();
	}
	#endregion

	#region FirstVideo
	bool IsDoneFirstVideo ()
	{
		return PlayerPrefs.GetInt (FIRST_VIDEO_DONE_SAVE_KEY, 0) == 1;
	}

	void SetFirstVideoDone ()
	{
		PlayerPrefs.SetInt (FIRST_VIDEO_DONE_SAVE_KEY, 1);
		PlayerPrefs.Save ();
	}
	#endregion
}
