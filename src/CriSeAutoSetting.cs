/*
 * Replaces UIPlaySound components with UIPlayCriSound on the controls found under an object and
 * picks a sound by control type. Setup walks buttons, toggles, UIRemodelingInputScript and
 * UIButtonMessage components, in that order. Buttons get the cancel sound when a BackKey is under
 * them or a label reads cancel or close. Toggles and remodeling inputs get the swipe sound, and
 * button-message objects get the decide sound. An object that already has UIPlayCriSound keeps its
 * setting, so a choice made earlier in the walk or set by hand wins.
 */
using System.Collections.Generic;
using UnityEngine;

public class CriSeAutoSetting : MonoBehaviour
{
	/// <summary>
	/// キー文字列適用の効果音マップ.
	/// </summary>
	static Dictionary<string, int> m_SeKeyStringMap	;

	public static void Setup( GameObject obj )
	{
		if( obj == null )
		{
			return;
		}

		// GetComponentsInChildren with no arguments includes obj itself and only active objects,
		// so controls on inactive children are left as they are.
		UIButton[]	buttonCom		= obj.transform.GetComponentsInChildren<UIButton>();
		if( buttonCom != null )
		{
			foreach( UIButton com in buttonCom )
			{
				UIPlaySound[]	playSoundCom	= com.transform.GetComponents<UIPlaySound>();
				if( playSoundCom != null )
				{
					foreach( UIPlaySound tmp in playSoundCom )
					{
						// Destroy is deferred to the end of the frame, so the old component still
						// exists for the rest of this call.
						Destroy( tmp );
					}
				}

				UIPlayCriSound	playCriSoundCom	= com.transform.GetComponent<UIPlayCriSound>();
                if( playCriSoundCom != null )
				{
				}
				else
				{
					// まだ設定していなかったら設定する
					playCriSoundCom	= com.gameObject.AddComponent<UIPlayCriSound>();
					if( playCriSoundCom != null )
					{
						// A BackKey anywhere under the button takes priority, and the labels are
						// not read.
						if( com.transform.GetComponentInChildren<BackKey>() )
						{
							playCriSoundCom.m_se	= UIPlayCriSound.SE.SYS_Cancel;
						}
						else
						{

						UILabel[]	labelCom	= com.transform.GetComponentsInChildren<UILabel>();
						if( labelCom != null )
						{
							foreach( UILabel tmp in labelCom )
							{
								// Every label goes through the default branch. Text is lowercased
								// first, so Cancel or CLOSE match, and full-width capitals become
								// the full-width lowercase keys.
								switch( tmp.text.ToLower() )
								{
									default:
										if( m_SeKeyStringMap == null )
										{
											m_SeKeyStringMap	= new Dictionary<string, int>( 4 );	// 一応最大数分生成.
											m_SeKeyStringMap.Add( "cancel", 0 );
											m_SeKeyStringMap.Add( "ｃａｎｃｅｌ", 1 );		// 全角の「ｃａｎｃｅｌ」にも対応.
											m_SeKeyStringMap.Add( "close", 2 );
											m_SeKeyStringMap.Add( "ｃｌｏｓｅ", 3 );		// 全角の「ｃｌｏｓｅ」にも対応.
										}

										int		seCount	= 0;
										string work	= tmp.text.ToLower();
										// A button with no matching label keeps the m_se value
										// UIPlayCriSound starts with. If several labels match, the
										// result is the same cancel sound.
										if( m_SeKeyStringMap.TryGetValue( work, out seCount ) == true )
										{
											switch( seCount )
											{
												case 0:	playCriSoundCom.m_se	= UIPlayCriSound.SE.SYS_Cancel;		break;
												case 1:	playCriSoundCom.m_se	= UIPlayCriSound.SE.SYS_Cancel;		break;
												case 2:	playCriSoundCom.m_se	= UIPlayCriSound.SE.SYS_Cancel;		break;
												case 3:	playCriSoundCom.m_se	= UIPlayCriSound.SE.SYS_Cancel;		break;

												default:	break;
											}
										}

										break;
								}
							}
						}

						}
					}
				}
			}
		}

		UIToggle[]	toggleCom	= obj.transform.GetComponentsInChildren<UIToggle>();
		if( toggleCom != null )
		{
			foreach( UIToggle com in toggleCom )
			{
				UIPlaySound[]	playSoundCom	= com.transform.GetComponents<UIPlaySound>();
				if( playSoundCom != null )
				{
					foreach( UIPlaySound tmp in playSoundCom )
					{
						Destroy( tmp );
					}
				}

				UIPlayCriSound	playCriSoundCom	= com.transform.GetComponent<UIPlayCriSound>();
                // Because of this check, a second Setup on the same tree, as Start runs after
                // Awake, keeps the earlier choice while still removing any UIPlaySound.
                if( playCriSoundCom != null )
				{
				}
				else
				{
					// まだ設定していなかったら設定する
					playCriSoundCom	= com.gameObject.AddComponent<UIPlayCriSound>();
					if( playCriSoundCom != null )
					{
						playCriSoundCom.m_se	= UIPlayCriSound.SE.SYS_Swipe;
					}
				}
			}
		}

		UIRemodelingInputScript[]	RemodelingInputScriptCom	= obj.transform.GetComponentsInChildren<UIRemodelingInputScript>();
		if( RemodelingInputScriptCom != null )
		{
			foreach( UIRemodelingInputScript com in RemodelingInputScriptCom )
			{
				UIPlaySound[]	playSoundCom	= com.transform.GetComponents<UIPlaySound>();
				if( playSoundCom != null )
				{
					foreach( UIPlaySound tmp in playSoundCom )
					{
						Destroy( tmp );
					}
				}

				UIPlayCriSound	playCriSoundCom	= com.transform.GetComponent<UIPlayCriSound>();
                if( playCriSoundCom != null )
				{
				}
				else
				{
					// まだ設定していなかったら設定する
					playCriSoundCom	= com.gameObject.AddComponent<UIPlayCriSound>();
					if( playCriSoundCom != null )
					{
						playCriSoundCom.m_se	= UIPlayCriSound.SE.SYS_Swipe;
					}
				}
			}
		}

		UIButtonMessage[]	buttonMessageCom	= obj.transform.GetComponentsInChildren<UIButtonMessage>();
		if( buttonMessageCom != null )
		{
			foreach( UIButtonMessage com in buttonMessageCom )
			{
				UIPlaySound[]	playSoundCom	= com.transform.GetComponents<UIPlaySound>();
				if( playSoundCom != null )
				{
					foreach( UIPlaySound tmp in playSoundCom )
					{
						Destroy( tmp );
					}
				}

				UIPlayCriSound	playCriSoundCom	= com.transform.GetComponent<UIPlayCriSound>();
                if( playCriSoundCom != null )
				{
				}
				else
				{
					// まだ設定していなかったら設定する
					playCriSoundCom	= com.gameObject.AddComponent<UIPlayCriSound>();
					if( playCriSoundCom != null )
					{
						playCriSoundCom.m_se	= UIPlayCriSound.SE.SYS_Decide_1;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		Setup( gameObject );
	}

	/// <summary>
	/// 最初のフレーム更新の直前に呼ばれます。
	/// </summary>
	void Start()
	{
		// Running Setup again also covers controls added to the tree between Awake and Start.
		Setup( gameObject );
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
	}
}
