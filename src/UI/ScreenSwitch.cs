using UnityEngine;

/// <summary>
/// Scene changes from anywhere: reserve the scene in SceneManager, play the screen-switching
/// hide and destroy the current scene when it ends.
/// </summary>
public static class ScreenSwitch
{
	// 遷移先で開くURL(ハロコイン購入から戻る先など)
	public static string BackUrl = string.Empty;

	public static void GotoScene( SceneNo sceneNo )
	{
		GotoScene( sceneNo, string.Empty );
	}

	public static void GotoScene( SceneNo sceneNo, string backUrl )
	{
		BackUrl = backUrl;
		SceneManager.Push( sceneNo );
		ScreenSwitchingDirecting.Ref.ScreenHide( SceneManager.CurrentSceneDestroy );
	}

	// 画面切り替え演出の後、フェードアウトしてから遷移する
	public static void GotoSceneSwitchAndFadeout( SceneNo sceneNo, bool playSe )
	{
		SceneManager.Push( sceneNo );
		ScreenSwitchingDirecting.Ref.ScreenHide( delegate()
		{
			if( playSe )
			{
				CriSoundManager.PlayCommonSe( "SE_SYS_STAGE_WIPE" );
			}
			ScreenEffectScript.FadeOutBegin( 0.3f, SceneManager.CurrentSceneDestroy );
		} );
	}
}
