/*
 * Sets the operator's speech label from a fixed text table indexed by CommentMode. setText formats
 * the chosen entry with the time string as argument {0}, and only the WaitTime entry has that
 * placeholder. The table and the enum must keep the same order, and MAX sets the table length.
 */
using UnityEngine;

public class CustomizeOperator : MonoBehaviour {

    public CommentMode m_mode = CommentMode.None;
    public UILabel m_label = null;

    private string[] texts = new string[(int)CommentMode.MAX] {
        string.Empty,
        "新しいパーツがあるよ、装備していく？",
        "カスタマイズしたいユニットを選択してね",
        "ユニットにつけたいパーツを選択してね",
        "あと{0}で完成だよ、人手があればもう少し早くできるんだけどなぁ",
        "カスタマイズ、終わったよ！",
        "装備枠に空きがないなぁ、何か外さないと装備できないよ？",
        "このユニットには装備枠がないから、装備できないよ",
        "現在は準備中だよ、カスタムパーツ設計図を手に入れたらまた来てね"
    };

    public void setText(CommentMode mode, float time)
    {
        m_mode = mode;
        // mode must be below MAX, or the index falls outside the table.
        m_label.text = LanguageManager.Format(texts[(int)mode],new object[] { CustomPartsCommon.getTimeStringFromFloat_Second(time) });
    }


    /// <summary>
    /// Values double as table indices, and None maps to the empty string.
    /// </summary>
    public enum CommentMode
    {
        None = 0,                   //無表示
        NewPerts,            //新しいパーツ
        UnitSelect,         //ユニットセレクト
        PertsSelect,        //パーツセレクト
        WaitTime,            //製造時間不足
        EndCustomize,       //製造完了
        PertsMax,           //パーツマックス
        CostNULL,            //コス不足
        NOCustomPerts,      //装備不能（特定部位）
        MAX,
    }
}
