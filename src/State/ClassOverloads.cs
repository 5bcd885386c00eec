using UnityEngine;

// 既存クラスの、引数を省いた呼び出し(省いた引数は既定値で本体に渡す)

public partial class TitleBoard
{
	public void SetTitle( string name )
	{
		SetTitle( name, null );
	}
}

public partial class UnitIconListItem
{
	public void SetIcon( Texture tex, bool possible )
	{
		SetIcon( tex, possible, false, false, false );
	}

	public void SetIcon( Texture tex, bool possible, bool developed, bool isLock )
	{
		SetIcon( tex, possible, developed, isLock, false );
	}

	public void SetInfo( string[] text )
	{
		SetInfo( text, false, false );
	}

	public void SetInfo( string[] text, bool limit )
	{
		SetInfo( text, limit, false );
	}

	// 機体のサムネイル
	public void LoadThumbnail( int id )
	{
		LoadThumbnail( id, IconType.Unit );
	}
}

public partial class Minimap
{
	public void IsDispSortieButton( bool enable )
	{
		IsDispSortieButton( enable, null );
	}

	public void IsDispNewSortieButton( bool enable )
	{
		IsDispNewSortieButton( enable, null );
	}
}

public partial class MissionSelectionUi
{
	public void Hide()
	{
		Hide( null );
	}
}

public partial class ArrowButton
{
	public void ButtonSetting( GameObject[] tweenTarget, Vector3[] b_pos, Vector2[] b_size, CallBack[] cb )
	{
		ButtonSetting( tweenTarget, b_pos, b_size, cb, null );
	}
}

public partial class CustomizePartsIcon
{
	public void setTexture( int id, int common_type )
	{
		setTexture( id, common_type, false );
	}
}

public partial class ChronicleManager
{
	public void ChronicleEffectStart( int scenarioID, Timing timing, int timingParam )
	{
		ChronicleEffectStart( scenarioID, timing, timingParam, null );
	}
}

public partial class CommonMessageDialogScript
{
	public void OpenDialog( string message, string buttonString, bool redButton )
	{
		OpenDialog( message, buttonString, redButton, null );
	}
}

public partial class EffectObject
{
	public static EffectObject Create( GameObject obj, string effectName, string jointNodeName, float motionSpeed )
	{
		return Create( obj, effectName, jointNodeName, motionSpeed, 1.0f );
	}
}

public partial class ActionControllerScript
{
	public void HitPointMax()
	{
		HitPointMax( true );
	}

	// 移動速度のアイコン
	private void DispSpeedStatusUpIcon( float time )
	{
		DispSpeedStatusUpIcon( time, (int)SpeedUpType.TYPE_MOVE );
	}

	public void AttackStatusUp( float rate, float time, StatusUpType statusUpType )
	{
		AttackStatusUp( rate, time, (int)statusUpType );
	}

	public void DefenseStatusUp( float rate, float time, StatusUpType statusUpType )
	{
		DefenseStatusUp( rate, time, (int)statusUpType );
	}

	public void SpeedStatusUp( float rate, float time, StatusUpType statusUpType )
	{
		SpeedStatusUp( rate, time, (int)statusUpType );
	}
}
