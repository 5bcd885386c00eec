/*
 * Level picker for one pilot. loaderStart stores the pilot, callback and return object, starts
 * loading the pilot's picture and refreshes. The level buttons change lv and refresh. ok passes
 * pilot and level to the callback and cancel does not; both reactivate the return object and
 * destroy this panel.
 */
using GssSiteSystem.GameConnectProt;

using UnityEngine;

using UnityEngine.UI;

public class DebugCharaState : MonoBehaviour
{
	private s_pilot_base_param param;

	private s_pilot_base_param msParam;

	public Text lvText;

	public Text hpText;

	public Text atkText;

	public Text defText;

	public Text rangeText;

	public Text costText;

	public Text spaceText;

	public Text groundText;

	public Text nameText;

	public Text ralText;

	public Text weaponText;

	public Text spText;

	public Text spSkillText;

	public Text ralMaxText;

	public Text dpsText;

	public DebugTextureLoader loader;

	public GameObject returnObject;

	private DebugCharaIcon.Callback callback;

	private int lv = 1;

	/// <summary>
	/// Decrements never take lv below 1, and increments have no upper bound. Calling lvdown10 at
	/// level 5 gives -5, which clamps to 1.
	/// </summary>
	public void lvdown()
	{
		this.lv--;
		if (this.lv <= 0)
		{
			this.lv = 1;
		}
		this.setup();
	}

	public void lvup()
	{
		this.lv++;
		this.setup();
	}

	public void lvdown10()
	{
		this.lv -= 10;
		if (this.lv <= 0)
		{
			this.lv = 1;
		}
		this.setup();
	}

	public void lvup10()
	{
		this.lv += 10;
		this.setup();
	}

	public void loaderStart(s_pilot_base_param p, DebugCharaIcon.Callback c, GameObject r)
	{
		this.param = p;
		this.callback = c;
		this.returnObject = r;
		this.loader.StartLoadPilotPicture(this.param.pilot_mst_id, null);
		this.setup();
	}

	private void setup()
	{
	}

	public void ok()
	{
		if (this.returnObject != null)
		{
			this.returnObject.SetActive(true);
		}
		if (this.callback != null)
		{
			this.callback(this.param, this.lv);
		}
		Object.Destroy(base.gameObject);
	}

	public void cancel()
	{
		if (this.returnObject != null)
		{
			this.returnObject.SetActive(true);
		}
		Object.Destroy(base.gameObject);
	}
}
