/*
 * Restores data made by SlideCmpScript.Cmp. After the 12-byte header it reads a flag byte. For
 * each set bit it decodes one token (a literal block, a run or a back-reference), and for each
 * clear bit it copies one raw byte. It counts dat, the number of bytes still owed, down until it
 * reaches zero.
 */
using System;



/**
 * カスタム符号化圧縮計算
 * SLIDE (LZSS) で圧縮されたデータの解凍処理 .
 */
public class SlideDecScript {

	/// <summary>
	/// バイナリデータを解凍
	/// 圧縮済みの情報を解凍します
	/// </summary>
	/// <param name="src"></param>
	/// <returns></returns>
	static public byte[] Dec(byte[] src) {
		int srcOfs = 0;

		// Only the uncompressed size at offset 8 is read; the marker and the compressed size are
		// not checked.
		int dat = BitConverter.ToInt32(src, 8);	// 「SD0」から数えて9バイト目からは解凍後サイズ

		byte[] m_freeDest = new byte[dat];
		// ヘッダ(「SD0」+ 圧縮後サイズ + 解凍後サイズ)の12バイトは固定なので12バイト目からスタート
		srcOfs = 12;

		int destOfs = 0;

		for(;;) {
			uint act;		// 種別(下位4bit)
			byte tubun = src[srcOfs++];			// フラグ(1bitごとに圧縮の有無)

			int i = 8;
			// The loop stops early once no set bits remain; the rest of the group is raw bytes,
			// copied below.
			for(; ((i > 0) && (tubun != 0)); i--, tubun >>= 1) {
				if((uint)(tubun & 1) != 0) {
					uint param2;
					uint param1;
					uint offset;
					uint size;

					param1 = src[srcOfs];
					param2 = src[srcOfs + 1];

					act = (param1 & 15);

					if(act == 2) {	// パターン１（非圧縮データの連続）
						size = (param2 << 4) + (param1 >> 4) + 18;

						dat -= (int)size;

						Array.Copy(src, srcOfs + 2, m_freeDest, destOfs, size);
						destOfs += (int)size;
						srcOfs += (int)size;
						srcOfs += 2;
					} else if(act == 1) {	// パターン２（3バイト以上同じデータが続く）
						size = (param1 >> 4) + 3;

						dat -= (int)size;

						for(uint j = 0; j < size; j++) {
							m_freeDest[destOfs++] = (byte)param2;
						}

						srcOfs += 2;
					} else if(act == 0) {	// パターン３（16バイト以上の過去データ参照）
						offset = (uint)destOfs - ((param2 << 4) + (param1 >> 4));
						size = (uint)src[srcOfs + 2] + 16;

						dat -= (int)size;

						// Copying forward one byte at a time lets a reference overlap the bytes it
						// produces; for example, distance 1 repeats the last byte.
						for(uint j = 0; j < size; j++) {
							m_freeDest[destOfs++] = m_freeDest[offset++];
						}

						srcOfs += 3;
					} else {	// パターン４（3～15バイトの過去データ参照）
						offset = (uint)destOfs - ((param2 << 4) + (param1 >> 4));
						size = (uint)act;

						dat -= (int)size;

						for(uint j = 0; j < size; j++) {
							m_freeDest[destOfs++] = m_freeDest[offset++];
						}

						srcOfs += 2;
					}
				} else {	// 非圧縮の1バイト
					m_freeDest[destOfs++] = src[srcOfs++];
					dat -= 1;
				}
			}
			// When no more bytes are owed than the group has slots left, only dat bytes are copied
			// and decoding ends. Any unused flag bits in the last group are ignored.
			if(dat > i) {
				dat -= i;
				for(int k = 0; k < i; k++) {
					m_freeDest[destOfs++] = src[srcOfs++];
				}
			} else {
				for(; dat > 0; dat--) {
					m_freeDest[destOfs++] = src[srcOfs++];
				};
				break;
			}
		}

		return m_freeDest;
	}	
}
