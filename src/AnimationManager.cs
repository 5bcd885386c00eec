/*
 * A lazily created singleton tracks whether a legacy Animation or an Animator is playing and runs
 * a small state machine over it. Each Update call does three steps in order: it refreshes the
 * state from the component, lets a released touch switch it to skip, then acts on the resulting
 * state. Skipping a legacy Animation moves the playing clip to its end, while skipping an Animator
 * sets its speed to 1000 once enough play time has built up. On reaching the end state it reports
 * that state online, plays the stored sound name, and stays idle until setAnimState is called
 * again.
 */
using UnityEngine;

public class AnimationManager{

	public enum AnimState{
		UNKNOWN = -1,
		ANIM_PLAY = 0,		// アニメーション再生中
		ANIM_AUTO,			// タップスキップ可能なアニメーションの再生中
		ANIM_SKIP,			// スキップを行っている最中
		ANIM_END,			// アニメーション完了状態
		ANIM_NOTHING,		// アニメーションが再生していない
	};
	/// <summary>
	/// Starts as UNKNOWN, which checkAnimationPlayState re-evaluates from the component like PLAY
	/// and END.
	/// </summary>
	AnimState m_AnimState = AnimState.UNKNOWN;

	// アニメーション完了時に再生するSE名
	string m_AnimSeName = string.Empty;


	private static AnimationManager m_Instance = null;

	/// <summary>
	/// Threshold for m_SkipTime in IsSkipPossible; setAnimSkipTime replaces it, and with no
	/// argument it becomes 0.
	/// </summary>
	private float SKIP_POSSIBLE_TIME = 2.0f;	// スキップ可能な時間
	/// <summary>
	/// Grows only while the Animator branch sees playback, and goes back to 0 after a successful
	/// Animator skip or on reaching the end state.
	/// </summary>
	private float m_SkipTime = 0.0f;			// スキップ可能な時間

	// 外部にインスタンスを渡すプロパティ.
	public static AnimationManager GetInstance {
		get {
			if (m_Instance == null) {
				m_Instance = new AnimationManager();
			}
			return m_Instance;
		}
	}

	// 強制的にスキップ状態にするかの設定
	public void setForceSkip(){
		// スキップ状態には特定の状態からスキップ状態へ移行するようにしている
		switch( m_AnimState ){
		// Only PLAY and SKIP can be forced; AUTO, END, NOTHING and UNKNOWN return without any
		// change.
		case AnimState.ANIM_PLAY:
		case AnimState.ANIM_SKIP:
			break;
		default:
			return;
		}

		// 完了状態同期のフラグを元に戻す
		if( MissionManager.Ref != null ) {
			MissionManager.Ref.SendSyncAnimState = true;
		}

		// 強制スキップは最初からスキップ可能とする
		m_SkipTime = SKIP_POSSIBLE_TIME + 1.0f;
		m_AnimState = AnimState.ANIM_SKIP;
	}

	// タップでスキップ可能になるまでの時間を設定
	public void setAnimSkipTime( float skipTime = 0.0f ){
		SKIP_POSSIBLE_TIME = skipTime;
	}

	/// <summary>
	/// seName is played later, when the END state is handled; setting any state also clears
	/// SendSyncAnimState, which setForceSkip sets back to true.
	/// </summary>
	public void setAnimState( AnimState iu_value, string seName = "" ){
		// 完了状態同期のフラグを元に戻す
		if( MissionManager.Ref != null ) {
			MissionManager.Ref.SendSyncAnimState = false;
		}
		m_AnimState = iu_value;
		m_AnimSeName = seName;
	}

	public AnimState getAnimState(){
		return m_AnimState;
	}

	// アニメーションの判定チェック
	private void checkAnimationPlayState<T>(T AnimClass ){
		// Lets the state be re-derived from scratch by a later call.
		if (AnimClass == null) {
			m_AnimState = AnimState.UNKNOWN;
			return;
		}

		// スキップ中、完了状態、アニメしてない状態の時は判定はスルー
		switch (m_AnimState) {
		case AnimState.ANIM_AUTO:
		case AnimState.ANIM_SKIP:
		case AnimState.ANIM_NOTHING:
			return;
		case AnimState.ANIM_END:
		default:
			break;
		}

		// 判定かける
		if (typeof(Animation).IsAssignableFrom (AnimClass.GetType ())) {
			// アニメーションの判定
			Animation animation = AnimClass as Animation;
			bool result = false;
			// Any single playing AnimationState is enough to count as still playing.
			foreach (AnimationState anim in animation.animation) {
				if (animation.animation.IsPlaying (anim.name)) {
					result = true;
					break;
				}
			}
			if (result) {
				m_AnimState = AnimState.ANIM_PLAY;
			} else {
				m_AnimState = AnimState.ANIM_END;
			}

		} else if (typeof(Animator).IsAssignableFrom (AnimClass.GetType ())) {
			// アニメーターの判定

			bool result = PlayerCamera.IsPlayAnime();

			// The Animator case asks PlayerCamera rather than the passed Animator whether anything
			// is playing.
			if (result) {
				// 何かアニメしてたけど、BakedMovingだと、アニメーション自体は止まらずに
				// 移動し続けるので、その都度スキップ判定をかけないといけない
				// m_SkipTimeは主に、誤スキップ防止
				m_SkipTime += Time.deltaTime;
				m_AnimState = AnimState.ANIM_PLAY;
			} else {
				m_AnimState = AnimState.ANIM_END;
			}
		}
	}

	// アニメーション省略 true:省略できる false:無理
	private bool SkipCurrentAnimation<T>(T AnimClass ){
		bool result = false;

		// アニメーションスキップ
		if (typeof(Animation).IsAssignableFrom (AnimClass.GetType ())) {
			// アニメーションの時間を進める
			Animation animation = AnimClass as Animation;
			bool isPlaying = animation.isPlaying;
			if (!isPlaying) {
				// スキップ不可
				return result;
			}

			string animName = string.Empty;

			foreach (AnimationState anim in animation.animation) {
				if (animation.animation.IsPlaying (anim.name)) {
					animName = anim.name;
					break;
				}
			}
			float length = animation.animation.GetClip (animName).length;
			WrapMode animWrapMode = animation.animation [animName].wrapMode;
			if (length == 0.0f && animWrapMode != WrapMode.Loop) {
				// ワンショット用の設定 タイムラインが0.0fにするとスキップにならないので調整
				length = 1.0f;
			}

			result = true;
			// Putting the clip's time at its length ends it, so animStateChange moves on to END.
			animation.animation[animName].time = length;	// アニメーションを終わる

		}else if (typeof(Animator).IsAssignableFrom (AnimClass.GetType ())) {
			// アニメーターの時間を進める
			Animator animator = AnimClass as Animator;
			bool isPlaying = PlayerCamera.IsPlayAnime();
			if (!isPlaying) {
				// スキップ不可
				return result;
			}

			// 一定期間経たないとスキップできない設定の場合
			bool skipPossible = IsSkipPossible(animator);
			if(!skipPossible){
				// スキップ不可
				return result;
			}

			result = true;
			// Speed is not restored in this class.
			animator.speed = 1000f;	// 早送りをしてアニメーションを終わらせる

		}

		return result;
	}

	private void DisplayTapStateByGetAnimationState(){
		

		// アニメーションしてない場合だと処理しない
		if (m_AnimState == AnimState.ANIM_NOTHING) {
			return;
		}

		// Only the first touch counts, and only its release; this runs after the play check, so a
		// release in the same frame is handled by animStateChange right away.
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch (0);

			switch (touch.phase) {
			case TouchPhase.Began:
				break;
			case TouchPhase.Moved:
				break;
			case TouchPhase.Stationary:
				break;
			case TouchPhase.Ended:
				m_AnimState = AnimState.ANIM_SKIP;
				break;
			case TouchPhase.Canceled:
				break;
			}
		}
	}	// end check touch state

	private void animStateChange<T>(T AnimClass) {
		if (AnimClass == null) {
			m_AnimState = AnimState.UNKNOWN;
			return;
		}

		// 判定用
		object animCheckObj = null;
		// Any other component type leaves animCheckObj null.
		if (typeof(Animation).IsAssignableFrom (AnimClass.GetType ())) {
			animCheckObj = AnimClass as Animation;
		}else if (typeof(Animator).IsAssignableFrom (AnimClass.GetType ())) {
			animCheckObj = AnimClass as Animator;
		}

		switch (m_AnimState) {
		case AnimState.ANIM_PLAY:
			// アニメーション中なのでスルー
			m_AnimState = AnimState.ANIM_PLAY;
			break;

		case AnimState.ANIM_AUTO:
			// タップスキップ可能なアニメーションの再生中
			m_AnimState = AnimState.ANIM_AUTO;
			break;

		case AnimState.ANIM_SKIP:
			// 長時間描画でスキップで対応する時における状態がスキップになっているときの挙動
			bool result = SkipCurrentAnimation<object>( animCheckObj );
			// A failed skip returns to PLAY, so another touch release or setForceSkip is needed
			// before it is tried again.
			if (!result) {
				// スキップ不可
				m_AnimState = AnimState.ANIM_PLAY;
			} else {
				m_AnimState = AnimState.ANIM_END;
			}
			break;

		case AnimState.ANIM_NOTHING:
			// アニメしてないので何もしない
			m_AnimState = AnimState.ANIM_NOTHING;
			break;

		// syncAnimState runs before the state changes, so it sends the END value.
		case AnimState.ANIM_END:
			// オンライン時で完了状態を同期してもらえたかチェック
			syncAnimState();

			// スキップ判定用の経過時間をリセット
			m_SkipTime = 0;
			// 音声出す
			CriSoundManager.PlayCommonSe( m_AnimSeName );

			// NOTHING is left only through setAnimState, because both the play check and
			// setForceSkip ignore it.
			m_AnimState = AnimState.ANIM_NOTHING;
			break;
		}

	}	// end anim state change;

	// 公開メソッド Update更新
	public void Update<T>(T AnimClass){
		// A null argument leaves the state unchanged, unlike the private methods, which set
		// UNKNOWN.
		if (AnimClass == null) {
			return;
		}

		// 判定用
		object animCheckObj = null;
		if (typeof(Animation).IsAssignableFrom (AnimClass.GetType ())) {
			animCheckObj = AnimClass as Animation;
		}else if (typeof(Animator).IsAssignableFrom (AnimClass.GetType ())) {
			animCheckObj = AnimClass as Animator;
		}

		// 現在のアニメーションが再生しているかチェック
		this.checkAnimationPlayState<object>(animCheckObj);

		// タップによるスキップの判定を行う
		DisplayTapStateByGetAnimationState();

		// アニメーション状態に応じて処理出し分け
		this.animStateChange<object>(animCheckObj);
	}

	// タップスキップが可能か判定
	private bool IsSkipPossible( Animator in_Animetor )
	{
		bool result = false;
		if( in_Animetor == null ) {
			return result;
		}
		// スキップ可能地点を超えたかをチェック
		if( m_SkipTime > SKIP_POSSIBLE_TIME ) {
			result = true;
			m_SkipTime = 0.0f;
		}

		return result;
	}

	// オンライン時で完了状態を同期してもらえたかチェック
	private void syncAnimState()
	{
		// Sent only in online mode and only when a MissionManager exists.
		if(!PhotonNetwork.offlineMode && MissionManager.Ref != null){
			MissionManager.Ref.syncAnimSkip((int)m_AnimState);
		}
	}
}
