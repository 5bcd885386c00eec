/*
 * Spawns floating damage numbers. Each call builds an anchor and counter object under this
 * transform, places it over the hit point, lays out one digit sprite per character and plays the
 * chosen tween group. The object is destroyed after m_deleteTime. Pop-ups for the same player mode
 * are spread out by a growing offset, whose count resets after a quiet period. While a direction
 * camera plays, all pop-ups are cleared.
 */
using UnityEngine;

public class DamageInscription : MonoBehaviour {
	
	private static DamageInscription m_instance;
	
	/// <summary>
	/// If Start has not yet stored the instance, Ref falls back to searching the scene.
	/// </summary>
	public static DamageInscription Ref
	{
		get
		{
			if(m_instance == null)
				m_instance = GameObject.FindObjectOfType(typeof(DamageInscription)) as DamageInscription;
			return m_instance;
		}
	}
	
	public GameObject m_numberPrefab;
	public GameObject m_DamageCounter;
	public GameObject m_DamageCounterRoot;
	
	public string m_blueNumber = "ui_num_b";
	public string m_redNumber = "ui_num_r";
	public string m_yellowNumber = "ui_num_y";
	public float m_deleteTime = 2;
	
	private Camera m_mainCamera;
	private Camera m_screenCamera;
	
	
	public enum ColorName
	{
		Blue = 0,
		Red  = 1,
		Yellow = 2,
	}
	
	public enum TweenType
	{
		Up = 0,
		UpToQuake = 1,
		Fall = 2
	}
	
	private float m_horizontalShiftValue = 0.05f;
	private float m_verticalShiftValue = 0.01f;
	/// <summary>
	/// These are defaults for the spread steps and the reset delay. InitShiftControll replaces all
	/// three with values from the action constants table.
	/// </summary>
	private float m_resetShiftTime = 0.5f;
	
	public class ShiftControll
	{
		public int m_shiftCount;
		public float m_shiftTimeCount;
	}
	
	/// <summary>
	/// One spread counter per player mode, indexed by the mode cast to int. The slots are created
	/// on the first Update, and SetNumber relies on that having run.
	/// </summary>
	private ShiftControll[] m_shiftControll = new ShiftControll[4];
	private bool m_isInitShiftControll;
	
	// Use this for initialization
	void Start () {
		
		m_instance = this;
		
		m_mainCamera = PlayerCamera.GetCamera();
		
		GameObject uiCamera = GameObject.FindGameObjectWithTag("UICamera");
		m_screenCamera = uiCamera.camera;
		
		
	}
	
	// Update is called once per frame
	void Update () {
		UpdateShiftControll();
	}
	
	private void InitShiftControll()
	{
		if( m_isInitShiftControll )
		{
			return;
		}
		
		m_horizontalShiftValue = CsvbManager.GetActionConstData( ActionConstData.ActionConstDataIndex.DamagePopHorizontal ).m_valueF;
		m_verticalShiftValue = CsvbManager.GetActionConstData( ActionConstData.ActionConstDataIndex.DamagePopVertical ).m_valueF;
		m_resetShiftTime = CsvbManager.GetActionConstData( ActionConstData.ActionConstDataIndex.DamagePopResetTime ).m_valueF;
		
		for( int i = 0; i < m_shiftControll.Length; ++i )
		{
			m_shiftControll[i] = new ShiftControll();
		}
		
		m_isInitShiftControll = true;
	}
	
	private void UpdateShiftControll()
	{
		InitShiftControll();
		
		// While a direction camera plays, every existing pop-up is destroyed each frame and the
		// spread timers are frozen.
		if( PlayerCamera.IsPlayingDirectionCamera() )
		{
			for (int i = 0; i < transform.childCount; ++i)
			{
				Transform childTransform = transform.GetChild(i);
				if (childTransform != null)
				{
					Destroy(childTransform.gameObject);
				}
			}
			
			return;
		}
		
		foreach( ShiftControll sc in m_shiftControll )
		{
			if( sc == null )
			{
				continue;
			}
			
			// Each timer counts down in scaled game time. When it runs out, that mode's count
			// returns to 0, so the next pop-up appears without a shift.
			if (sc.m_shiftTimeCount > 0)
			{
				sc.m_shiftTimeCount -= GlobalGameTimeManager.Instance.TimeScale * Time.deltaTime;
				if( sc.m_shiftTimeCount <= 0 )
				{
					sc.m_shiftCount = 0;
				}
			}
		}
	}
	
	public void SetNumber( int val, Vector3 pos, DamageInscription.ColorName colorName, Pilot.PLAYER_MODE playerMode, UnitParameter.Size unit_size )
	{
		// Shorthand that uses unit scale and the Up tween.
		SetNumber( val, pos, colorName, playerMode, unit_size, Vector3.one, TweenType.Up );
	}
	
	public void SetNumber( int val, Vector3 pos, DamageInscription.ColorName colorName, Pilot.PLAYER_MODE playerMode, UnitParameter.Size unit_size, Vector3 scale, TweenType tweenType )
	{
		
		string str = val.ToString();
		
		GameObject aAnchorObject = (GameObject)Instantiate(m_DamageCounterRoot);
		aAnchorObject.transform.parent = transform;
		aAnchorObject.transform.localScale = Vector3.one;
		
		GameObject aDamageCounterObject = (GameObject)Instantiate(m_DamageCounter);
		aDamageCounterObject.transform.parent = aAnchorObject.transform;
		aAnchorObject.transform.position = Vector3.zero;
		aDamageCounterObject.transform.localScale = scale;
		
		Vector3 damagePopPos = pos;
		// The height offset depends on unit size and is read from consecutive table entries
		// starting at DamagePopOffsetY.
		damagePopPos.y += CsvbManager.ActionConstData[(int)ActionConstData.ActionConstDataIndex.DamagePopOffsetY + (int)unit_size].m_valueF;
		
		DamageCounter damageCounter = aAnchorObject.GetComponent<DamageCounter>();
		
		// Each axis gets a random sign, so the spread direction varies from one pop-up to the
		// next.
		float shiftX = Random.Range( 0, 2 ) != 0 ? m_horizontalShiftValue * -1f : m_horizontalShiftValue;
		float shiftY = Random.Range( 0, 2 ) != 0 ? m_verticalShiftValue * -1f : m_verticalShiftValue;
		
		// The offset is the step times the count. With steps of 0.05 and 0.01 and a count of 3, it
		// comes to (±0.15, ±0.03).
		Vector3 shiftPos = new Vector3(shiftX, shiftY, 0) * m_shiftControll[(int)playerMode].m_shiftCount;
		
		damageCounter.StartSetting(m_mainCamera, m_screenCamera, damagePopPos, shiftPos);
		
		// The count rises by one per pop-up until it reaches DamagePopMaxCount, then wraps to 0.
		// Each pop-up also restarts that mode's reset timer.
		m_shiftControll[(int)playerMode].m_shiftCount = m_shiftControll[(int)playerMode].m_shiftCount < CsvbManager.ActionConstData[(int)ActionConstData.ActionConstDataIndex.DamagePopMaxCount].m_valueI ? m_shiftControll[(int)playerMode].m_shiftCount + 1 : 0;
		m_shiftControll[(int)playerMode].m_shiftTimeCount = m_resetShiftTime;
		
		Transform numberRoot = FindUtilityScript.GetComponentDeep<Transform>(aDamageCounterObject.transform, "Numbers");
		
		if(numberRoot!=null)
		{
			
			string aSpriteName = string.Empty;
			// Player and partner pop-ups use the red sprite set. Enemy, NPC and any other mode use
			// the yellow set.
			switch (playerMode)
			{
			case Pilot.PLAYER_MODE.PLAYER:
			case Pilot.PLAYER_MODE.PARTNER:
				switch (colorName)
				{
				case ColorName.Blue:
					aSpriteName = m_redNumber;
					break;
				case ColorName.Red:
					aSpriteName = m_redNumber;
					break;
				case ColorName.Yellow:
					aSpriteName = m_redNumber;
					break;
				}
				break;
			case Pilot.PLAYER_MODE.ENEMY:
			case Pilot.PLAYER_MODE.NPC:
			default:
				switch (colorName)
				{
				case ColorName.Blue:
					aSpriteName = m_yellowNumber;
					break;
				case ColorName.Red:
					aSpriteName = m_yellowNumber;
					break;
				case ColorName.Yellow:
					aSpriteName = m_yellowNumber;
					break;
				}
				break;
				
			}
			
			// Each character gets a sprite named by the set prefix plus the character padded to
			// two places, so '7' gives ui_num_r07. Each digit sits one sprite width to the right
			// of the previous one.
			for (int i = 0; i < str.Length; ++i)
			{
				GameObject aNumber = (GameObject)Instantiate(m_numberPrefab);
				aNumber.transform.parent = numberRoot;
				aNumber.transform.localPosition = new Vector3(i * aNumber.GetComponent<UISprite>().localSize.x, 0, 0);
				aNumber.transform.localScale = Vector3.one;
				aNumber.GetComponent<UISprite>().spriteName = aSpriteName+str[i].ToString().PadLeft(2,'0');
			}
			
			// Only tweens whose group matches the tween type are played. Their prefab 'to' value
			// is treated as an offset from the current local position.
			int tweenGroup = (int)tweenType;
			
			TweenPosition[] tweenPositionArray = aDamageCounterObject.GetComponentsInChildren<TweenPosition>();
			foreach (var tweenPosition in tweenPositionArray)
			{
				if (tweenPosition.tweenGroup != tweenGroup)
				{
					tweenPosition.enabled = false;
				}
				else
				{
					tweenPosition.enabled = true;
					tweenPosition.from = tweenPosition.transform.localPosition;
					
					Vector3	newTweenPosition = tweenPosition.transform.localPosition;
					newTweenPosition += tweenPosition.to;
					
					tweenPosition.to = newTweenPosition;
					tweenPosition.delay = 0.0f;
					tweenPosition.Play();
				}
			}
		}
		
		// The whole anchor, digits included, is removed after m_deleteTime seconds, which is 2 by
		// default.
		Destroy(aAnchorObject, m_deleteTime);
	}
}
