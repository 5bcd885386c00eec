/*
 * Replaces placeholders of the form @{name}@ with values computed from the first player_data entry
 * at the moment of replacement. init must run once before combertText. A second call throws,
 * because Dictionary.Add rejects duplicate keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextParametersCombert
{
	// 中に格納される変数がターゲットからのパラメータである
	private const string COMMAND_START = "@{";
	private const string COMMAND_END = "}@";

	private Dictionary<string, getParamFunc> m_list = new Dictionary<string, getParamFunc>();
	private delegate string getParamFunc();

	public TextParametersCombert()
	{
	}

	//変換文字列
	public void init()
	{
		m_list.Add("@{user_name}@", () =>
		           {
			return StorageData.m_userData.player_data[0].nickname;
		});
		m_list.Add("@{user_id}@", () =>
		           {
			return StorageData.m_userData.player_data[0].user_id.ToString();
		});

	}

	public string combertText(string text)
	{
		if(text == null)
			return null;

		//無限ループが起きないようにループ回数を取っておく
		int nonHitCount = 0;	//対象にぶつからなかったカウント
		while(true)
		{
			int startIndex = text.IndexOf(COMMAND_START);
			if(startIndex == -1)
				break;	//見つからなかったらブレーク

			// The search for the closing marker starts after the opening marker.
			int endIndex = text.IndexOf(COMMAND_END, startIndex + 1);
			if(endIndex == -1)
				break;	//見つからなかったらブレーク
			//見つかったら置き換え文字列を検索

			string queryText = text.Substring(startIndex, endIndex - startIndex + COMMAND_END.Length);
			Debug.Log("command = " + queryText);
			if(!m_list.ContainsKey(queryText))
			{
				Debug.LogError( "変換コマンドが見つかりません : " + queryText + " 内容を確認してください！");
			}
			else
			{
				//ヒットしたので置き換え
				text = text.Replace(queryText, m_list[queryText]());
				nonHitCount = 0;	//カウントをリセット
			}

			// An unknown command matches at the same place on every pass. The loop ends only once
			// this count exceeds the text length, and any command after it is left unconverted.
			nonHitCount ++;
			if(nonHitCount > text.Length)
			{
				//文字数分変換に失敗している場合は無限ループしている可能性があるのでブレーク(念のため）
				break;
			}
		}

		return text;
	}
}
