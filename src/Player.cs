/*
 * Drives the pet on screen. Each frame, Update chooses between chasing food, moving to a tapped
 * point, a random walk and idling, using shared flags and one countdown timer. Food outranks taps
 * and tricks, while the post-eat wait started by FoodEatEnd holds the pet still until its timer
 * runs out. Taps arrive through OnUserTap, which either plays a TrickManager trick when the pet
 * itself is hit or sends the pet toward the tap. During AppManager's WALK state Update stands
 * aside and the walk and scrounge coroutines move the pet, after which SetDefaultPos restores the
 * normal loop.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections;
using System.Collections.Generic;
using Util;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
	//移動速度
	private const float speed = 0.8f;

	//エサの移動速度
	private const float foodMoveSpeed = 4f;
	
	//プレイヤー名を保存するキー
	private const string playerNameSaveKey = "playerName";
	
	//TrickManagerで使用する現在有効なIDの保存先キー
	private const string AVAILABLE_TRICK_ID_SAVE_KEY = "AVAILABLE_TRICK_ID_SAVE_KEY";

	//プレイヤー名テキスト
	public Text nameText;

	//タッチ時のエフェクトプレハブ
	public GameObject tapEffectPrefab;

	//ふきだしイメージオブジェクト
	public GameObject fukidashiImageObj;

	//ふきだしテキスト
	public Text fukidashiText;

	//移動経路で逆方向に移動すべきかどうか
	[HideInInspector]
	public bool isFlip;
	
	//エサのManager
	private FoodManager foodManager;

	//AppManager
	private AppManager appManager;
	
	//TrickManager
	private TrickManager trickManager;

	//スプライト
	private SpriteRenderer spriteRenderer;

	//アニメーター
	private Animator anim;

	//マウス位置オブジェクト
	private GameObject mousePosObj;

	//移動先座標
	private Vector3 goalPos;	

	//タッチ座標
	private Vector3 tapPos;

	//タッチ座標
	private Vector3 tapGoalPos;

	//移動中か
	private bool isMoving;

	//タッチした座標へ移動中か
	private bool isMoveToTapPos;

	//エサへ移動中か
	private bool isMoveToFood;

	//芸してる最中か
	private bool isDuringTrick;

	//エサを食べ終わった後の待機中か
	private bool isFoodEatEndWait;

	//待機時間タイマー
	private float moveTimer;

	//現在のアニメーション名
	private string currentAnimName;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
    void Awake()
    {
	    // The managers are looked up once here, so each must already exist in the scene. Update
	    // and the tap handler then use them without further checks.
	    foodManager = FindObjectOfType<FoodManager> ();
	    appManager = FindObjectOfType<AppManager> ();
	    trickManager = FindObjectOfType<TrickManager> ();
	    fukidashiImageObj.SetActive (false);
    }
	
	/// <summary>
	/// 初期化
	/// </summary>
    void Start()
    {	
	    // The Animator is taken from a child object, so triggers drive the child's animation,
	    // while movement and flipping act on this transform.
	    anim = GetComponentInChildren<Animator>();
	    spriteRenderer = GetComponentInChildren<SpriteRenderer>();

	    // mouse_pos must be found before any food or tap move, because both offset their goal by
	    // its position.
	    ReadyPlayerGraphic ();
	    UpdatePlayerNameText ();
	    	    
		StartMoveRandom ();
    }

	/// <summary>
	/// 毎フレーム更新
	/// </summary>
    void Update()
    {
	    // This flag is cleared every frame and set again only while food exists and no post-eat
	    // wait runs, so it always describes the current frame.
	    isMoveToFood = false;
	    
	    //散歩中は通らない
	    if( appManager.state == AppManager.STATE.WALK )
	    {
		    // During a walk the coroutines own the position, so nothing here advances, not even
		    // moveTimer.
		    return;
	    }
	    
	    //エサがあったらそっちに行く
	    if( foodManager.IsFoodExist() && !isFoodEatEndWait )
	    {
		    // This runs every frame while food exists, so the goal keeps tracking the nearest
		    // food. SetPlayerAnimation ignores the repeated run trigger, and the chase cancels tap
		    // moves and tricks.
		    StartMoveToFood ();
		    isMoveToFood = true;
		    isMoveToTapPos = false;
		    isDuringTrick = false;
		    
		    fukidashiImageObj.SetActive( false );
	    }
	    
	    //タッチした座標へ移動中
	    if (isMoveToTapPos) {
			// A tap move ends within 0.1 units. That also covers a tap so close that
			// StartMoveToTapPos never set isMoving.
			float localSpeed = foodMoveSpeed;
			transform.position = Vector2.MoveTowards (transform.position, goalPos, localSpeed * Time.deltaTime);
			if (Vector2.Distance (transform.position, goalPos) <= 0.1f) {
				isMoveToTapPos = false;
				EndMove ();
			}
		} else if (isMoving && !isFoodEatEndWait) {
			//通常移動
			float localSpeed = speed;
			// A food chase never ends here on arrival. It stops when FoodEatEnd clears isMoving,
			// or, once the food is gone, as a normal move to the last goal.
			if(isMoveToFood)
			{
				localSpeed = foodMoveSpeed;
			}
			transform.position = Vector2.MoveTowards (transform.position, goalPos, localSpeed * Time.deltaTime);
			if (!isMoveToFood && Vector2.Distance (transform.position, goalPos) <= 0.1f) {
				EndMove ();
			}
		} else {
			// In the idle branch the timer set by EndMove, a trick or FoodEatEnd counts down. For
			// example, after a trick's 3 seconds the trick flag clears and the balloon hides.
			moveTimer -= Time.deltaTime;
			if (moveTimer <= 0) {
				isDuringTrick = false;
				fukidashiImageObj.SetActive( false );
				
				// The post-eat wait ends in a 4 second stand instead of the random choice. Food
				// can be chased again only after this.
				if( isFoodEatEndWait )
				{
					isFoodEatEndWait = false;
					SetPlayerAnimation( "stand" );
					moveTimer = 4;
				} else if (Random.Range (0, 2) == 0) {
					EndMove ();
				}
				else
				{
					StartMoveRandom ();
				}
			}
		}
    }
    
	/// <summary>
	/// 移動開始（ランダム）
	/// </summary>
	private void StartMoveRandom() 
	{
	    isMoving = true;

	    SetPlayerAnimation( "walk" );

	    // The goal x lies in -2.9..2.9 and y in -3.4..2.4, a narrower vertical band than the tap
	    // clamp in OnUserTap.
	    float moveX = Random.Range (-2.9f, 2.9f);
	    float moveY = Random.Range (-3.4f, (3.4f - 1f));
		goalPos = new Vector3 (moveX, moveY, -0.1f);

		//移動先座標は今の位置よりも右側か
		isFlip = goalPos.x > transform.position.x;

		//左向いてて右に移動しなきゃいけないとき
		if (isFlip) {
			// When heading right the x scale is made negative, and when heading left it is made
			// positive. A scale that already matches is left unchanged.
			if (transform.localScale.x > 0) {
				transform.localScale = new Vector3 (transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
			}
		} 
		else if (!isFlip ) {
			if (transform.localScale.x < 0) {
				transform.localScale = new Vector3 (transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
			}
		}
	}
		
	/// <summary>
	/// エサへ移動開始
	/// </summary>
	private void StartMoveToFood()
	{
		Debug.Log ("StartMoveToFood");	

		isMoving = true;
		SetPlayerAnimation( "run");
		List<GameObject> foodObjList = foodManager.GetFoodObjList ();
		
		float distance = 0f;
		float minDistance = 0f;
		// The nearest food is measured from mouse_pos, not from the pet's pivot. A minDistance of
		// 0 means no candidate has been taken yet.
		GameObject minDistanceObj = foodObjList[0];

		foreach( GameObject foodObj in foodObjList )
		{
			distance = Vector2.Distance( foodObj.transform.position, mousePosObj.transform.position );

			if( minDistance == 0 || minDistance > distance )
			{
				minDistance = distance;
				minDistanceObj = foodObj;
			}
		}
		
		goalPos = minDistanceObj.transform.position;

		//移動先座標は今の位置よりも右側か
		isFlip = goalPos.x > transform.position.x;

		//左向いてて右に移動しなきゃいけないとき
		if (isFlip) {
			if (transform.localScale.x > 0) {
				transform.localScale = new Vector3 (transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
			}
		} 
		else if (!isFlip ) {
			if (transform.localScale.x < 0) {
				transform.localScale = new Vector3 (transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
			}
		}

		// The goal is shifted by the pet-to-mouse_pos offset. For example, pet (1,0), mouse_pos
		// (1.5,-0.3) and food (2,1) give the goal (1.5,1.3), so on arrival mouse_pos rests on the
		// food if it keeps that offset.
		float xOffset = 0f;
		if (isFlip) {
			xOffset = transform.position.x - mousePosObj.transform.position.x;
		} else {
			xOffset = transform.position.x - mousePosObj.transform.position.x;
		}
		float yOffset = transform.position.y - mousePosObj.transform.position.y;
		goalPos = new Vector3(goalPos.x + xOffset, goalPos.y + yOffset, goalPos.z );
	}
	
	/// <summary>
	/// タップした座標へ移動開始
	/// </summary>
	private void StartMoveToTapPos()
    {
		// tapGoalPos arrives already clamped, and the same mouse_pos offset as for food is
		// applied.
		goalPos = tapGoalPos;

		//移動先座標は今の位置よりも右側か
		isFlip = goalPos.x > transform.position.x;
		
		//左向いてて右に移動しなきゃいけないとき
		if (isFlip) {
			if (transform.localScale.x > 0) {
				transform.localScale = new Vector3 (transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
			}
		}
		else if (!isFlip ) {
			if (transform.localScale.x < 0) {
				transform.localScale = new Vector3 (transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
			}
		}

		float xOffset = 0f;
		if (isFlip) {
			xOffset = transform.position.x - mousePosObj.transform.position.x;
		} else {
			xOffset = transform.position.x - mousePosObj.transform.position.x;
		}
		float yOffset = transform.position.y - mousePosObj.transform.position.y;
        goalPos = new Vector3(goalPos.x + xOffset, goalPos.y + yOffset, goalPos.z);

		// Here the start is skipped, but isMoveToTapPos is already true, so Update's tap branch
		// calls EndMove on the next frame.
		if (Vector2.Distance (transform.position, goalPos) <= 0.1f) {
			return;
		}

	    isMoving = true;
	    SetPlayerAnimation( "run" );			
	}
	
	/// <summary>
	/// 移動終了
	/// </summary>
	private void EndMove()
	{
		// With a single entry, the random pick always yields stand.
		string[] animList = { "stand" };
		int rand = Random.Range (0, animList.Length);
		SetPlayerAnimation( animList[rand] );
		// Clearing isMoving hands control to Update's idle branch with a fresh 2–8 second timer.
		isMoving = false;
		
		SetMoveTimer ();
	}

	/// <summary>
	/// 立ち止まる時間を設定
	/// </summary>
	private void SetMoveTimer()
	{
		moveTimer = Random.Range (2f, 8f);
	}
	
	/// <summary>
	/// エサを食べ終わった時
	/// </summary>
	public void FoodEatEnd()
	{
		// Called from outside when eating finishes. For 1.8 seconds the wait flag blocks chasing
		// and moving, and then the idle branch stands the pet for 4 more.
		SetPlayerAnimation( "eat" );
		isFoodEatEndWait = true;
		isMoving = false;
		moveTimer = 1.8f;
		
		AudioManager.Instance.PlaySe( "eat", 1, 1 );
	}

	/// <summary>
	/// ユーザーがタップした時
	/// </summary>
	public void OnUserTap()
	{
		// tapPos is refreshed only while button 0 is held or released this frame; otherwise the
		// previous position is reused.
		if( Input.GetMouseButton( 0 ) || Input.GetMouseButtonUp( 0 ) )
		{
			tapPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}

		// 画面タッチのエフェクトを表示する。
		Vector3 postion = new Vector3 (tapPos.x, tapPos.y, 0);
		Instantiate( tapEffectPrefab, postion, Quaternion.identity);

		Collider2D targetObject = Physics2D.OverlapPoint(tapPos);
		// Tapping the pet's own collider plays a trick only when no food exists. Any other tap
		// moves the pet unless food exists or a trick is running; in that case only the effect
		// appears.
		if (targetObject && targetObject.gameObject == this.gameObject && !isMoveToFood && !foodManager.IsFoodExist()) {	
			
			PlayTrick ();
		} 
		else if( !isMoveToFood && !isDuringTrick && !foodManager.IsFoodExist() )
		{
			//タップした場所の座標が画面外だったら、画面内に収める。
			float clampPosX = Mathf.Clamp (tapPos.x, -2.9f, 2.9f);
			// Tap goals allow y from -5.68 to 2.8, which is lower than random walks reach.
			float clampPosY = Mathf.Clamp (tapPos.y, -5.68f, 2.8f);
			tapGoalPos = new Vector2 (clampPosX, clampPosY);

			isMoveToTapPos = true;
			StartMoveToTapPos ();
		}
	}	
	
	/// <summary>
	/// プレイヤーのアニメーション
	/// </summary>
	private void SetPlayerAnimation(string animName)
    {
	    Debug.Log("SetPlayerAnimation:"+animName);

	    // A trigger fires only when the name changes, so repeated per-frame calls do not retrigger
	    // it.
	    if (currentAnimName == animName) {
		    return;
	    }
	    
	    currentAnimName = animName;

	    anim.SetTrigger (animName);
    }
    
	/// <summary>
	/// 芸が始まる前の状態を準備
	/// </summary>
    private void ReadyPlayerGraphic()
    {
	    // GameObject.Find returns only an active object with this exact name, or null.
	    mousePosObj = GameObject.Find("mouse_pos");
    }
    
	/// <summary>
	/// 指定しただけ左右に反転するように
	/// </summary>
	private void SetFlip(bool isFlip)
	{
		// Because the absolute value is taken first, the result depends only on the argument: true
		// gives a negative scale and false a positive one.
		float scaleX = Mathf.Abs (transform.localScale.x);
		if (isFlip) {		
			scaleX *= -1;
		}
		transform.localScale = new Vector3 (scaleX, transform.localScale.y, transform.localScale.z);
	}	
	
	/// <summary>
	/// 指定した秒数遅らせて好感をならす
	/// </summary>
	private IEnumerator DelayPlaySe(float delay, string se)
	{
		// This must be started with StartCoroutine, and the wait uses scaled time.
		yield return new WaitForSeconds( delay );
		AudioManager.Instance.PlaySe( se );
	}

	/// <summary>
	/// 芸を再生
	/// </summary>
	private void PlayTrick()
	{
		//ワン音を鳴らす
		AudioManager.Instance.PlaySe( "dog", Random.Range(0.95f, 1.05f), 1f );

		//芸してる最中じゃなかったら開始
		if( !isDuringTrick )
		{
			// The first tap of a sequence resets the trick id. Taps during a running trick advance
			// from the current one instead.
			trickManager.ResetCurrentTrickId();		
		}
		//芸を進む
		trickManager.ProgressCurrentTrickId ();
	
		string animName = trickManager.GetCurrentTrickTrigger ();
		
		//アニメ名が空じゃなかったら芸のアニメを再生して、ふきだしを表示する
		if( animName != string.Empty )
		{
			isMoving = false;
			isMoveToTapPos = false;		
			SetPlayerAnimation( animName );
			moveTimer = 3;
			isDuringTrick = true;

			fukidashiImageObj.SetActive( true );		
			// The balloon sits 1.7 world units above the pet. That point is turned into screen
			// space and then into the balloon parent's local coordinates.
			Vector3 objScreenPos = Camera.main.WorldToScreenPoint(new Vector3(transform.position.x, transform.position.y + 1.7f, transform.position.z));

			Vector2 fukidashLocalPos = Vector2.zero;
			RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)fukidashiImageObj.transform.parent, objScreenPos, Camera.main, out fukidashLocalPos);

			fukidashiImageObj.GetComponent<RectTransform>().localPosition = fukidashLocalPos;
			fukidashiText.text = "（" + trickManager.GetCurrentTrickName() + "）";
		}
		//空だったら待機アニメを再生する
		else
		{
			SetPlayerAnimation( "stand" );
			isMoving = false;
			isMoveToTapPos = false;		
			moveTimer = 0.2f;
			isDuringTrick = true;
		}
	}
	
	/// <summary>
	/// ふきだしを隠す
	/// </summary>
	public void HideFukidashi()
	{
		fukidashiImageObj.SetActive( false );
		// This ends the trick state without touching moveTimer, so the idle countdown carries on.
		isDuringTrick = false;
	}

	/// <summary>
	/// プレイヤー名を取得
	/// </summary>
	public string GetPlayerName()
	{
		// Returns an empty string until a name has been saved.
		return PlayerPrefs.GetString( playerNameSaveKey, string.Empty );
	}

	/// <summary>
	/// プレイヤー名をセット
	/// </summary>
	public void SetPlayerName( string name )
	{
		PlayerPrefs.SetString( playerNameSaveKey, name );
		PlayerPrefs.Save();

		UpdatePlayerNameText();
	}
	
	/// <summary>
	/// プレイヤー名テキスト更新
	/// </summary>
	private void UpdatePlayerNameText()
	{
		nameText.text = GetPlayerName();
	}

    #region 「散歩」のアニメーション用

	/// <summary>
    /// 散歩開始時のポジションをセット
    /// </summary>
    public void SetWalkStartPos()
    {
        // Assigning a Vector2 sets z to 0, unlike the -0.1 used by random walks.
        transform.position = new Vector2(-5f, 2f);
    }

    /// <summary>
    /// 初期位置に戻す
    /// </summary>
    public void SetDefaultPos()
    {
        // Every flag and the timer are cleared so that no food wait, trick or tap move carries
        // over past the walk.
        isMoving = false;
        isMoveToFood = false;
        isMoveToTapPos = false;
        isDuringTrick = false;
        isFoodEatEndWait = false;
        moveTimer = 0f;

        transform.position = new Vector2(0f, 0);
        StartMoveRandom();
    }

	/// <summary>
	/// Runs at 7 units/s to (5,2), then reappears at (5,-2) and runs to (-5,-2), pausing 1 s after
	/// each run. With isFindItem it then runs from (-5,0) to the origin, barks, jumps and sits
	/// before callback; otherwise callback runs at once. callback must not be null.
	/// </summary>
	public IEnumerator ExecWalkAnimation(bool isFindItem, System.Action callback)
	{
		SetPlayerAnimation("run");
		float _speed = 7f;
		Vector2 walkGoalPos = new Vector2(5f, 2f);
		SetFlip(true);
		// Each loop moves once per frame and exits within 0.1 units, so the pet stops near the
		// target rather than exactly on it.
		while (true)
		{
			transform.position = Vector2.MoveTowards(transform.position, walkGoalPos, _speed * Time.deltaTime);

			if (Vector2.Distance(transform.position, walkGoalPos) <= 0.1f)
			{
				break;
			}

			yield return null;
		}

		yield return new WaitForSeconds(1f);

		transform.position = new Vector2(5f, -2f);
		walkGoalPos = new Vector2(-5f, -2f);
		SetFlip(false);
		while (true)
		{
			transform.position = Vector2.MoveTowards(transform.position, walkGoalPos, _speed * Time.deltaTime);

			if (Vector2.Distance(transform.position, walkGoalPos) <= 0.1f)
			{
				break;
			}

			yield return null;
		}
		yield return new WaitForSeconds(1f);

		if (isFindItem)
		{
			transform.position = new Vector2(-5f, 0f);
			walkGoalPos = new Vector2(0f, 0f);
			SetFlip(true);
			while (true)
			{
				transform.position = Vector2.MoveTowards(transform.position, walkGoalPos, _speed * Time.deltaTime);

				if (Vector2.Distance(transform.position, walkGoalPos) <= 0.1f)
				{
					break;
				}

				yield return null;
			}

			AudioManager.Instance.PlaySe("dog");
			SetPlayerAnimation("jump");

			yield return new WaitForSeconds(1f);

			SetPlayerAnimation("osuwari");

			yield return new WaitForSeconds(1f);

			callback();
		}
		else
		{
			callback();
		}
	}

	/// <summary>
	/// Runs to the origin at 7 units/s, spins for 1.75 s and sits for 1 s, then calls callback,
	/// which must not be null.
	/// </summary>
	public IEnumerator ExecScroungeAnimaiton(System.Action callback)
	{		
		//初期位置へ移動
		Vector2 walkGoalPos = new Vector2(0f, 0f);
		
		float _speed = 7f;
		SetFlip(true);
		while (true)
		{
			transform.position = Vector2.MoveTowards(transform.position, walkGoalPos, _speed * Time.deltaTime);

			if (Vector2.Distance(transform.position, walkGoalPos) <= 0.1f)
			{
				break;
			}

			yield return null;
		}

		SetPlayerAnimation("spin");

		yield return new WaitForSeconds(1.75f);

		SetPlayerAnimation("osuwari");
		
		yield return new WaitForSeconds(1f);
		
		callback();
	}
    #endregion
}
