/*
 * Compresses bytes into the SD0 format that SlideDecScript.Dec reads. Cmp walks the source once.
 * At each position it measures the run of equal bytes and asks SearchDic for the longest earlier
 * match within 4096 bytes. It then emits a run token or a back-reference, or queues the byte as a
 * literal. Nocmp flushes pending literals before every token, SetFlag packs one bit per token into
 * a flag byte placed ahead of its tokens, and SetDic records each consumed position in the hash
 * chains.
 */
using UnityEngine;
using System;
using System.Text;




/**
 * カスタム符号化圧縮計算
 * SLIDE (LZSS) で圧縮する . 
 */
public class SlideCmpScript {
	
	/** ソースデータ上の現ポインタ */
	private int m_srcCnt;
	/** サイズ */
	private int m_destSize;
	/** 現フラグ */
	private int m_flag;
	/** フラグカウント */
	private int m_flagCnt;
	/** フラグオフセット */
	private int m_flagOfst;
	/** 非圧縮部分のバイトカウント */
	private int m_noCmpCnt;
	/** 非圧縮部分のオフセット */
	private int m_noCmpOfst;	
	/** デスティネーション(圧縮結果) */
	private byte[] m_dest;
	/** ソース(圧縮前) */
	private byte[] m_src;

	/** ハッシュ値テーブル(登録値上限0xFFFF) */
	private int[] m_hash = new int[0x10000];
	/** 辞書テーブル(次ポインタ数 上限4096) */
	private int[] m_next = new int[4096];


	/// <summary>
	/// フラグにセット
	/// </summary>
	/// <param name="b"></param>
	private void SetFlag(int b) {
		// Starting a group reserves one output byte for its flags. That byte is written once 8
		// bits are in, or by Cmp for a final partial group. Bits fill from the lowest, which is
		// the order Dec reads them.
		if(m_flagCnt == 0) {
			m_flagOfst = m_destSize;
			m_flag = 0;
			m_destSize++;
		}

		if(b != 0) {
			m_flag |= 1 << m_flagCnt;
		}

		if(++m_flagCnt >= 8) {
			m_dest[m_flagOfst] = (byte)m_flag;
			m_flagCnt = 0;
		}
	}


	/// <summary>
	/// 非圧縮部分の処理
	/// </summary>
	private void Nocmp() {
		if(m_noCmpCnt == 0) {
			return;
		}

		int i,j;

		// Example: 20 pending bytes give header bytes 34 and 0, and Dec rebuilds (0 << 4) + (34 >>
		// 4) + 18 = 20. The 12-bit count reaches 4095 + 18 = 4113, which is the limit at which Cmp
		// flushes.
		if(m_noCmpCnt >= 18) {
			// Flag + Datasize[2byte] + RawData[n byte]
			SetFlag(1);
			m_dest[m_destSize++] = (byte)((m_noCmpCnt - 18) * 16 + 2);
			m_dest[m_destSize++] = (byte)((m_noCmpCnt - 18) / 16);	// 非圧縮情報
			for(i=0; i < m_noCmpCnt; i++) {	// 圧縮されていない非圧縮情報区間のデータをコピー
				m_dest[m_destSize++] = m_src[m_noCmpOfst++];
			}
		} else {
			// 18バイト未満は1バイトずつ出力
			for(j=0;j < m_noCmpCnt; j++) {
				SetFlag(0);	// 非圧縮データとしてフラグ付けして追加
				m_dest[m_destSize++] = m_src[m_noCmpOfst++];
			}
		}
		m_noCmpCnt = 0;
	}


	/// <summary>
	/// 辞書作成
	/// </summary>
	/// <param name="cnt">次ポインタ数</param>
	private void SetDic(int cnt) {
		//登録するのは、EntryDataの数＝cnt個 
		ushort tmp = m_src[m_srcCnt];

		for(int i = 0; i < cnt; i++) {
			// m_next is indexed by position modulo 4096. It holds the distance back to the
			// previous position with the same two bytes, and 0 ends the chain.
			int srcOfs = m_srcCnt & 0xFFF;	// 次ポインタ位置
			if(m_srcCnt + 1 >= m_src.Length) {	// データ末尾なので次の1バイトは0として扱う
				tmp <<= 8;
			} else {
				// The key rolls: the previous pair is shifted left and the next byte is added, and
				// the ushort cast keeps only the latest two bytes.
				tmp = (ushort)((tmp << 8) + m_src[m_srcCnt + 1]);
			}

			int p = m_hash[tmp];
			m_hash[tmp] = m_srcCnt;

			if(p == -1 || m_srcCnt - p >= 0x1000) {	// 未登録または4096以上離れている場合はリンクなし
				m_next[srcOfs] = 0;
			} else {
				m_next[srcOfs] = m_srcCnt - p;	// 同じハッシュ値の前回位置までの距離
			}
			m_srcCnt++;
		}
	}


	/// <summary>
	/// 辞書一致数LENを基準ポジションから算出
	/// </summary>
	/// <param name="pos"></param>
	/// <returns></returns>
	private int CheckDic(int pos) {
		// Starts at 2 because the hash key already guarantees that the first two bytes match.
		// Stops at 0x10f (271) or where the source ends.
		int len = 2;

		for(; len < 0x10f; len++) {
			if((m_srcCnt + len >= m_src.Length) ||	// データ末尾に達したら終了
				(m_src[pos + len] != m_src[m_srcCnt + len])) {	// 一致しなくなったら終了
				break;
			}
		}
		return len;
	}

		
	/// <summary>
	/// 類似Dataなし = Ppos 変更なし, Pcnt = 2,
	/// 類似あり Ppos 検索されたもの, Pcnt 類似量
	/// 辞書から最長一致を探して情報を返す。
	/// </summary>
	/// <param name="ppos"></param>
	/// <param name="pcnt"></param>
	private void SearchDic(ref int ppos, out int pcnt) {
		pcnt = 2;


		// ★現在位置の先頭2バイトのハッシュ値から候補位置を取得
		// m_srcCnt = 現在位置
		ushort tmp = m_src[m_srcCnt];
		// Cmp calls this only when at least three bytes remain, so reading m_srcCnt + 1 stays in
		// bounds.
		tmp = (ushort)((tmp << 8) + m_src[m_srcCnt+1]);
		int pos = m_hash[tmp];


		// ★候補がなかった場合は終わる。
		if(pos == -1 || (m_srcCnt - pos) > 4096) {
			// 候補を無効化
			m_hash[tmp] = -1;
			return;
		}


		// ★候補を順にたどって最長一致を探し、一致数をpcntに代入
		while(m_srcCnt - pos < 4096) {
			int cnt = CheckDic(pos);	// 一致数
			if(cnt > pcnt) {			// 大きい数があったら
				pcnt = cnt;				// 代入
				ppos = pos;				// 一致位置
				if(cnt >= 0x10f) {		// 一致数が0x10f(271byte)以上なら
					break;
				}
			}

			// 次の候補へ、なければ終わる
			cnt = m_next[pos & 0xFFF];
			if(cnt == 0) {
				break;
			}
			pos -= cnt;
		}
	}


	/// <summary>
	/// バイナリデータを圧縮
	/// </summary>
	/// <param name="_src"></param>
	/// <returns></returns>
	public byte[] Cmp(byte[] _src) {
		m_srcCnt = 0;
		m_destSize = 12;	// ヘッダ12バイト分を空けておく
		m_flagCnt = 0;
		m_noCmpCnt = 0;
		m_noCmpOfst = 0;
		m_src = _src;
		// Worst case is all single literals: one flag byte per 8 bytes, plus 12 header bytes.
		// Example: a 16-byte source gets 16 / 8 * 9 + 9 + 12 = 39.
		m_dest = new byte[m_src.Length / 8 * 9 + 9 + 12];


		int i;

		// ハッシュ表初期化
		for(i = 0; i < m_hash.Length; i++) {
			m_hash[i] = -1;
		}

		// 辞書初期化
		for(i = 0; i < m_next.Length; i++) {
			m_next[i] = 0;
		}


		// パラメータ算出ループ
		while(m_srcCnt < _src.Length) {
			// 非圧縮部分が上限に達したら出力する
			if(m_noCmpCnt >= 4096+1+16) {
				// 非圧縮部分の処理
				Nocmp();
				m_noCmpOfst = m_srcCnt;
			}

			if(m_src.Length - m_srcCnt < 3) {	// 残りDataが小さすぎて圧縮処理が必要ないとき
				m_noCmpCnt++;
				SetDic(1);	// 辞書に1コ分 = 1ハッシュ参照分を登録
			} else {
				// ＜ココから最初のEntryDataと同じものが何回繰り返されるのかの算出＞
				byte c = m_src[m_srcCnt];
				int len;	//同じバイト数　//繰り返されたEntryData = c
				int j = m_srcCnt + 1;
				for(; j < m_src.Length && c == m_src[j]; j++) {	// 同じものが繰り返されたらインクリメント
				}
				len = j - m_srcCnt;	// 繰り返された回数入る
				// ＜ ここまで ＞


				// ＜ココから辞書処理＞
				int ppos = 0;
				int pcnt;

				SearchDic(ref ppos, out pcnt); // 辞書を探索して最長一致を取得

				if(pcnt >= 3) {	// 3バイト以上の辞書一致あり
					// A run wins when the match is no longer than 18 and the run covers it,
					// because a run costs only two bytes.
					if(pcnt <= 18 && len >= pcnt) {	// 連続数が一致長以上なら連続データとして符号化
						if(len > 18) {	// 18個を超える分は
							len = 18;	// 切り捨てる
						}
						Nocmp();
						SetFlag(1);	//フラグをセット
						m_dest[m_destSize++] = (byte)(((len - 3) * 16) + 1);
						m_dest[m_destSize++] = c;
						SetDic(len);
						m_noCmpOfst = m_srcCnt;	
					} else {
						// 辞書一致データとして符号化
						if(pcnt > 0x10f) {
							pcnt = 0x10f;
						}
						Nocmp();		//非圧縮設定
						SetFlag(1);		// 圧縮データのフラグをセット
						ppos = m_srcCnt - ppos;	// 一致位置までの距離の算出

						// Example: distance 100 with length 10 gives bytes 74 and 6, whose low
						// nibble 10 is the length. Length 20 gives 64, 6 and 4; low nibble 0 tells
						// Dec to read the third byte and add 16. Lengths 3 to 15 never produce
						// nibble 1 or 2, which are kept for runs and literal blocks.
						if(pcnt >= 16) {	// 一致長16以上は3バイトで符号化
							m_dest[m_destSize++] = (byte)((ppos*16));	// 距離の下位4bit
							m_dest[m_destSize++] = (byte)(ppos/16);		// 距離の上位8bit
							m_dest[m_destSize++] = (byte)(pcnt-16);		// 一致長
						} else {			// 一致長16未満は2バイトで符号化
							m_dest[m_destSize++] = (byte)(ppos*16+pcnt);// 距離の下位4bit + 一致長
							m_dest[m_destSize++] = (byte)(ppos/16);		// 距離の上位8bit
						}

						SetDic(pcnt);
						m_noCmpOfst = m_srcCnt;	
					}
				} else if(len >= 3 && len <= 36) {	// 辞書一致がない場合は連続データとして符号化
					if(len > 18) {
						len = 18;	
					}
					Nocmp();
					SetFlag(1);
					m_dest[m_destSize++] = (byte)(((len - 3) * 16) + 1);
					m_dest[m_destSize++] = c;
					SetDic(len);
					m_noCmpOfst = m_srcCnt;	
				
				} else {
					// 圧縮できないので非圧縮として扱う
					m_noCmpCnt++;
					SetDic(1);	// 辞書に1バイト分を登録
				}
			}
		}
		Nocmp();
		if(m_flagCnt > 0) {
			m_dest[m_flagOfst] = (byte)m_flag;
		}


		// ＜ココからヘッダ部分の付与＞
		m_dest[0] = (byte)'S';
		m_dest[1] = (byte)'D';
		m_dest[2] = (byte)'0';
		m_dest[3] = 0;
		// BitConverter uses the machine's byte order; Dec reads the sizes back with the same
		// class.
		byte[] tmpCmpLength = BitConverter.GetBytes((int)m_destSize);			// 圧縮後サイズ
		byte[] tmpOldDataLength = BitConverter.GetBytes((int)m_src.Length);	// 圧縮前サイズ

		for(i = 0; i < 4; i++) {
			m_dest[4 + i] = tmpCmpLength[i];		// 圧縮後サイズを4バイト目からセット
			m_dest[8 + i] = tmpOldDataLength[i];	// 圧縮前サイズを8バイト目からセット
		}


		// データが入っている部分だけ切り出して返す。
		byte[] returnData = new byte[m_destSize];
		Array.Copy(m_dest, returnData, returnData.Length);
		return returnData;

	}	

}
