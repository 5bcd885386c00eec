/*
 * Suspends or restores input for every control under this object and shows or hides its widgets,
 * with both changes gated by the enabled flag. Awake first takes each child UIButton's default
 * color from its tween target's widget, or white if there is none. Suspending halves sprite and
 * label colors and disables messages, sounds and buttons, and resuming reverses both.
 */
using UnityEngine;

public class UIButtonControllerScript :MonoBehaviour {
	protected bool m_isSuspend;//disabling
	public bool m_isEnabled = true;//non-disable flag
	public UIButtonControllerScript() {
	}

	//non-disable flag
	public bool isEnabled {
		get {
			return this.m_isEnabled;
		}
		set {
			this.m_isEnabled = value;
		}
	}

	//suppress input
	public virtual bool suspend {
		set {
			// While disabled, resuming is ignored so the control stays suspended, but suspending
			// still applies.
			if ( ( this.m_isEnabled == false )&&( value == false ) ) {
				return;
			}

			bool isSuspendDiff = false;
			// Colors change only on a real flip, so setting true twice dims once: red 0.8 goes to
			// 0.4, then back to 0.8 on resume.
			if ( this.m_isSuspend != value ) {
				isSuspendDiff = true;
			}
			this.m_isSuspend = value;

			UISprite[] sprites = this.transform.GetComponentsInChildren<UISprite>();
			foreach ( UISprite sprite in sprites ) {
				if ( isSuspendDiff ) {
					if ( value ) {
						sprite.color = new Color( sprite.color.r * 0.5f, sprite.color.g * 0.5f, sprite.color.b * 0.5f, sprite.color.a );
					} else {
						sprite.color = new Color( sprite.color.r / 0.5f, sprite.color.g / 0.5f, sprite.color.b / 0.5f,  sprite.color.a );
					}
				}
			}
			// Passing true also includes inactive labels, unlike the sprite lookup above.
			UILabel[] labels = this.transform.GetComponentsInChildren<UILabel>(true);
			foreach ( UILabel label in labels ) {
				if ( isSuspendDiff ) {
					if ( value ) {
						label.color = new Color( label.color.r * 0.5f, label.color.g * 0.5f, label.color.b * 0.5f, label.color.a );
					} else {
						label.color = new Color( label.color.r / 0.5f, label.color.g / 0.5f, label.color.b / 0.5f, label.color.a );
					}
				}
			}
			UIButtonMessage[] buttonMessages = this.transform.GetComponentsInChildren<UIButtonMessage>();
			foreach ( UIButtonMessage buttonMessage in buttonMessages ) {
				// Components are set on every call, even without a change.
				buttonMessage.enabled = !value;
			}
			UIPlaySound[] soundPlayers = this.transform.GetComponentsInChildren<UIPlaySound>();
			foreach ( UIPlaySound soundPlayer in soundPlayers ) {
				soundPlayer.enabled = !value;
			}
			UIButton[] buttons = this.transform.GetComponentsInChildren<UIButton>();
			foreach ( UIButton button in buttons ) {
				button.isEnabled = !value;
			}
		}
	}

	//条件つき表示切り替え
	public virtual bool disp {
		set {
			// While disabled, showing is ignored but hiding still applies.
			if ( this.m_isEnabled == false ) {
				if ( value == true ) {
					return;
				}
			}
			UIWidget[] widgets = this.transform.GetComponentsInChildren<UIWidget>();
			foreach ( UIWidget widget in widgets ) {
				widget.enabled = value;
			}
		}
	}

	void Awake() {
		UIButton[] buttons = this.transform.GetComponentsInChildren<UIButton>();
		foreach ( UIButton button in buttons ) {
			button.defaultColor = Color.white;
			if ( button.tweenTarget != null ) {
				UIWidget widget = button.tweenTarget.GetComponent<UIWidget>();
				if ( widget != null ) {
					button.defaultColor = widget.color;
				}
			}
		}
	}
}
