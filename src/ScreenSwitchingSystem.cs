/*
 * Plays NGUI TweenPosition slide-in and slide-out animations for a set of screen objects and then
 * runs the caller's callback. ScreenDisplay starts the group-0 tweens and ScreenHide starts the
 * group-1 tweens, both only on active objects. Only the first tween started gets the finish
 * handler; the others have their handlers cleared. When no tween starts, the finish runs
 * immediately. On display, child UIPanels are dimmed to 0.9 alpha, and Update restores them to
 * full alpha shortly after DisplayFinish.
 */
using UnityEngine;

public class ScreenSwitchingSystem : MonoBehaviour {
	
	public delegate void CallBack();
	/// <summary>
	/// Called by HideFinish.
	/// </summary>
	private CallBack	m_FinishCB;
	/// <summary>
	/// Called by DisplayFinish.
	/// </summary>
	private CallBack	m_displayFinishCB;
	/// <summary>
	/// Stays true until one tween has been given the finish handler.
	/// </summary>
	private bool		m_firstCallBack;
	/// <summary>
	/// True from ScreenHide until DisplayFinish; read through IsActive.
	/// </summary>
	private bool		m_active;

	public float		m_duration = 0.3f;	//表示にかける秒数

	//表示非表示位置を登録したものを一括に表示、もしくは非表示にする

	[SerializeField]
	public GameObject[] m_twObject;		//アニメーションするオブジェクト

	private UIPanel[]	m_panelList;

	/// <summary>
	/// Delay counted down after DisplayFinish before alpha is restored; it is set back to 0.01
	/// after each use.
	/// </summary>
	private float		m_waitTime = 0.01f;
	private bool		m_waitCheck = false;

	void Start()
	{
		m_active = false;
	}

	//tweenPosが終わったかチェックするのが面倒なので実質的とりあえず終わった感じに[70msぐらい]してしまう場合があります
	void Update()
	{
		if(m_waitCheck)
		{
			if(m_waitTime <= 0)
			{
				//見た目上の調整
				if(m_panelList == null)
					m_panelList = this.gameObject.GetComponentsInChildren<UIPanel>();
				
				for(int i = 0 ; i < m_panelList.Length ; i ++)
				{
					m_panelList[i].alpha = 1f;
				}
				m_waitCheck = false;
				m_waitTime = 0.01f;
			}
			else
			{
				m_waitTime -= Time.deltaTime;
			}
		}
	}

	//表示
	public void ScreenDisplay()
	{
		ScreenDisplay(null);
	}

	//表示
	public void ScreenDisplay(CallBack cb)
	{
		if (TitleBoard.Ref != null)
		{
			TitleBoard.Ref.TitleMove(true);
		}

		if(m_panelList == null)
			m_panelList = this.gameObject.GetComponentsInChildren<UIPanel>();
		
		for(int i = 0 ; i < m_panelList.Length ; i ++)
		{
			m_panelList[i].alpha = 0.9f;
		}

		m_firstCallBack = true;
		m_displayFinishCB = cb;

		CriSoundManager.PlayCommonSe("SE_SYS_WINDOW");

		foreach(GameObject obj in m_twObject)
		{
			if(obj.activeSelf == true)
			{
				TweenPosition[] tws = obj.GetComponents<TweenPosition>();
				foreach(TweenPosition tw in tws)
				{
					if(tw.tweenGroup == 0)
					{
						tw.duration = m_duration;	//表示にかかる時間
						tw.enabled = true;
						// Restarts the tween from its from position, even if it was stopped
						// partway.
						tw.ResetToBeginning();
						if(m_firstCallBack)
						{
							m_firstCallBack = false;
							EventDelegate.Set(tw.onFinished, DisplayFinish);
						}
						else
						{
							// Clears any handler left from an earlier call, so DisplayFinish fires
							// from only one tween.
							tw.onFinished.Clear();	//コールバック削除
						}
					}
				}
			}
		}
		// No group-0 tween was started, so the finish runs at once.
		if(m_firstCallBack)
		{
			m_firstCallBack = false;
			DisplayFinish();
		}
	}

	//表示非表示演出終了(コールバック)
	public void DisplayFinish()
	{
		AllButtonSuspend(false);
		m_active = false;
		m_waitCheck = true;
		if( m_displayFinishCB != null)
			m_displayFinishCB();
	}


	//非表示（＋コールバック呼び出し）
	public void ScreenHide(CallBack cb)
	{
        if (TitleBoard.Ref != null)
        {
            TitleBoard.Ref.TitleMove(false);
        }
		if( QuestSelection.Ref != null)
		{
			QuestSelection.Ref.bgColorSetActive(false);
		}

		AllButtonSuspend(true);

		m_active = true;
		m_firstCallBack = true;
		m_FinishCB = cb;
		CriSoundManager.PlayCommonSe("SE_SYS_WINDOW");

		//エフェクトが残るものを閉じる
		var finishFlag = false;
		foreach(GameObject obj in m_twObject)
		{
			if(obj.activeSelf == true)
			{
				TweenPosition[] tws = obj.GetComponents<TweenPosition>();
				foreach(TweenPosition tw in tws)
				{
					// Tweens already at their target are skipped, because they would not move.
					if(tw.tweenGroup == 1 && tw.to != tw.transform.localPosition)	//移動リクエストと位置があるかどうか
					{
						tw.duration = m_duration;	//非表示にかかる時間
						tw.enabled = true;
						tw.ResetToBeginning();
						if(m_firstCallBack)
						{
							m_firstCallBack = false;
							EventDelegate.Set(tw.onFinished, HideFinish);	//コールバック登録
							finishFlag = true;
						}
						else
						{
							tw.onFinished.Clear();	//コールバック削除
							finishFlag = true;
						}
					}
				}
			}
		}
		if(ShopTop.Ref != null)
		{
			ShopTop.Ref.ScreenHide();
		}

		if(TeamTop.Ref != null)
		{
			TeamTop.Ref.ScreenHide();
		}

		if(OtherMenuTop.Ref != null)
		{
			OtherMenuTop.Ref.ScreenHide();
		}

		if(Minimap.Ref != null)
		{
			//タブ画面から画面遷移でミニマップを見えなくする
			if(SceneManager.nextSceneNo != SceneNo.SortieConfirmation
				&& SceneManager.nextSceneNo != SceneNo.UnitSelect
				&& SceneManager.nextSceneNo != SceneNo.FriendUnitRental
			&& !(SceneManager.nextSceneNo == SceneNo.TeamOrganization && TeamOrganization.m_backSceneNo == SceneNo.SortieConfirmation))
			{
			Minimap.Ref.MapBGAlpha(false);
			Minimap.Ref.MapTweenPosition(false, null);
			}
		}

		// Nothing started moving, so HideFinish and the caller's callback run immediately.
		if(!finishFlag)
		{
			//何も移動しないやつです
			m_firstCallBack = false;
			HideFinish();
			finishFlag = true;
		}
	}
	//表示非表示演出終了(コールバック)
	public void HideFinish()
	{
		if( m_FinishCB != null)
			m_FinishCB();

	}

	public bool IsActive
	{
		get{
			//演出がアクティブかどうか
			return m_active;
		}
	}

	/// <summary>
	/// Called with true on hide and with false when display finishes; it has no body.
	/// </summary>
	public void AllButtonSuspend(bool flag)
	{
	}
}
