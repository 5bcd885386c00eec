/*
 * Parses a binary CSVB table held in a TextAsset into a two-dimensional array of T objects indexed
 * by block and record. Bind loads or receives the asset, and _Bind wraps its bytes in a reader.
 * mapping reads the top header and block headers, then mapping2 calls setParams for every record,
 * filling T's public fields by reflection and resolving its strings from the string pool.
 * GetParams and GetRecordMax serve lookups afterwards, defaulting to block 0.
 */
using System;
using System.IO;
using UnityEngine;
using System.Text;
using System.Runtime.InteropServices;
using System.Linq;
using System.Reflection;
using System.Collections;


/*
 * CSVB形式のファイルに入っているデータを構造体に放り込む
 * 
 * m_blockHeader 
 * ── ブロック情報（ブロック数ぶん）
		m_formID		ブロック種別ID
		m_flag			ブロックに関するフラグ
		m_recordMax		レコード数
		m_recordSize	レコードサイズ（予約）
		m_fieldMax		フィールド数
		m_formOffset	フォーム情報へのオフセット
		m_dataOffset	データへのオフセット
 * 
 * m_dataType
 * ── ブロック内フィールド数ぶん
 * 		定義サイズ
Tag	型
T_S32	符号付き32bit整数	
T_FX32	符号付き32bit固定小数点	
T_F32	32bit単精度浮動小数点	
T_STRING	固定長文字列
T_S16	符号付き16bit整数	
T_S8	符号付き8bit整数	
T_VSTRING	可変長文字列（UTF8）	
T_VSTRING_UTF8	可変長文字列（UTF8）	
T_VSTRING_UTF	可変長文字列（UTF16）	
T_STRING16	固定長文字列（UTF16LE）	
T_STRING_4	固定長文字列（UTF8）	
T_STRING_8	固定長文字列（UTF8）	
T_STRING_12	固定長文字列（UTF8）	
T_STRING_16	固定長文字列（UTF8）	
T_CHAR_4	4バイト固定長記号	
T_CHAR_8	8バイト固定長記号	
T_HASH32	可変長文字列から作られた32bitハッシュ値
 */


/// ブロック情報（ブロック数ぶん）
[StructLayoutAttribute(LayoutKind.Sequential, Pack = 4)]
public class BlockHeader_tag
{
	/// <summary>
	/// The form ID is 16 bytes in the file, read as UTF-8 into this array; with the six 4-byte
	/// fields after it, a block header occupies 40 bytes.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public char[]	m_formID;

	public uint		m_flag;			///ブロックに関するフラグ
	public int	m_recordMax;	///レコード数
	public int	m_recordSize;	///レコードサイズ（予約）
	public uint	m_fieldMax;		///フィールド数
	public uint	m_formOffset;	///フォーム情報へのオフセット
	public uint	m_dataOffset;	///データへのオフセット
}

[StructLayoutAttribute(LayoutKind.Sequential, Pack = 4)]
public class TopHeader_tag
{
	/// <summary>
	/// SetTopHeader fills this field by field: two 4-byte character fields, then six 4-byte
	/// integers, 32 bytes in all.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
	public char[] m_fileType;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
	public char[] m_fileVersion;
	public int	m_blockMax;		
	public uint	m_formOffset;	///< フォーム情報へのオフセット
	public uint	m_strOffset;	///< 文字列プールへのオフセット
	public uint	m_vFormOffset;	///< 可変長フォーム情報へのオフセット
	public uint	m_vDataOffset;	///< 可変長データへのオフセット
	public uint	m_mappingAddr;	///< マッピング時に書き込まれるマッピング先アドレス
}


[StructLayoutAttribute(LayoutKind.Sequential, Pack = 1)]
public class VREC_FORM_tag
{
	/// <summary>
	/// Only GetVrecForm unmarshals this type, and with Pack = 1 its marshaled size is 2 bytes.
	/// </summary>
	public byte	m_max;         // サイズ情報数
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
	public sbyte[] m_type;    // 型（info_fm_type複数個）
}

[StructLayoutAttribute(LayoutKind.Sequential, Pack = 4)]
public class iVRECORD_tag
{
	public uint m_dataOffset;//	u32	// データへのオフセット（アドレス）
	public int m_formIdx;//s32	// フォームインデックス
}



//region Csvb
public class Csvb<T> where T : class,new()
{
	/*テキストアセット*/
     TextAsset	m_res;	///バイナリデータ（CSVBファイル）

	MemoryStream m_binFile; //バイナリデータ（CSVBファイル）

	BinaryReader m_binaryReader;

	private TopHeader_tag 	m_topHeader = null;
	private BlockHeader_tag[] 	m_blockHeader = null;
    private iVRECORD_tag[] 		m_iVRECORD_tag = null;
	private VREC_FORM_tag[]		m_vREC_FORM_tag = null;
	private uint[] m_dataType = null;

	/// <summary>
	/// Parsed records indexed [block, record]. The second dimension is the largest record count of
	/// any block, so shorter blocks leave null slots at the end.
	/// </summary>
	private T[,]				m_params = null;

	/// <summary>
	/// Block used by the overloads that take no block index.
	/// </summary>
	private const int DEV_BLOCK = 0;


	//region Public function
	public Csvb (){Unbind();}


	/// CSVBファイルをバインドします。
	/// 
	/// @param path ファイルパス
	/// @return バインドに成功したらtrue
	/// 
	public bool Bind (string binPath)
{	

		bool ret = false;

		m_res = null;
		// Resources.Load returns null for a missing path, which Bind(TextAsset) treats as failure.
		TextAsset res = Resources.Load<TextAsset>(binPath);

		ret = Bind(res);
		if(ret == false)
		{
			Debug.LogError("CSVBファイルが見つかりませんでした.(" + binPath + ")");
		}
		return ret;

	}

	//上に被せとるやつ〜
	public bool Bind(TextAsset asset)
	{
		bool ret = false;
			m_res = null;
			// The asset is parsed only when its text starts with this prefix; otherwise false is
			// returned.
			if (asset != null && asset.text.StartsWith("CSVBv")) {
				m_res = asset;
				ret = _Bind();
		    }
		return ret;
	}
	private bool	 _Bind()
	{
		bool ret = false;
		
		if (m_res)
		     {
		         m_binFile = new MemoryStream(m_res.bytes, false);
		         if (m_binFile != null)
		         {
					m_binaryReader = new BinaryReader(m_binFile);
					if(m_binaryReader != null)
					{
						m_topHeader = new TopHeader_tag();
						
						if (m_topHeader != null) 
						{

							// mapping reads the top header and all block headers, which mapping2
							// needs before it can build any record.
							mapping();

							if(mapping2() == false)
							{
								return false;
							}
							
						 //変数削ります。んで、リソースもアンロードします。
						m_dataType = null;
						// The form types are only needed while parsing; each record keeps its
						// values in its own T object.
						m_iVRECORD_tag = null;
						m_vREC_FORM_tag = null;
						

						ret = true;
						}
					}
		        }
		     }
		    // On this path the reader, stream and asset are all released, so later calls rely only
		    // on the headers and m_params.
		    if (m_binaryReader != null) {
		         m_binaryReader.Close();
		         m_binaryReader = null;
			    }
			    
		    if (m_binFile != null) {
		         m_binFile.Close();
		         m_binFile = null;
		    }
			
			if(m_res != null)
			{
				Resources.UnloadAsset(m_res);
				m_res	= null;	
			}
		    return ret;
			
	}

	// データが読み込めてるかどうか判定するやつ
	//
	// 戻り値：バインド済みならtrue
	public bool IsBinded()
	{
		// m_topHeader is assigned in _Bind before parsing starts, so this is already true inside
		// mapping and mapping2, and Unbind makes it false again.
		if(m_topHeader != null)
		{
			return true;
		}
	    return false;
	}

    ///CSVBのバインドを解除します。
	///
	public void Unbind()
	{
		m_res = null; 
		m_binFile = null; 
		m_binaryReader = null;
		m_topHeader = null; 
		m_blockHeader = null; 
		m_iVRECORD_tag = null; 
		m_vREC_FORM_tag = null; 
		m_dataType = null; 
		m_params = null; 

	}

	///ブロック内レコード数を取得します
	///
	/// @return		レコード数
	/// @param		ブロックのインデックス
	/// 
	public int GetRecordMax(int  blockIndex)
	{
		if (blockIndex < 0) {
			Debug.LogError("ブロックIndex指定ミス (" +  blockIndex + ") >= " +  0);
		}
		if (blockIndex >= m_topHeader.m_blockMax) {
			Debug.LogError("ブロックIndex指定ミス (" + blockIndex + ") < " + m_topHeader.m_blockMax );
		}
		BlockHeader_tag block = m_blockHeader[(int)blockIndex];
		
		return (int)(block.m_recordMax);
	}

	///ブロック内レコード数を取得します
	///
	/// @return レコード数
	/// 
	public int GetRecordMax()
	{
			return GetRecordMax(DEV_BLOCK);
	}

	///CSVBに含まれるブロック数を取得します
	///
	/// @return ブロック数
	/// 
	public int GetBlockMax()
	{
		return m_topHeader.m_blockMax;
	}

	///データ部のデータを取得します
	///
	/// @return		レコードのパラメータ
	/// @param		レコードのインデックス
	/// 
	///
	public T GetParams (int recordIndex)
	{	
		return GetParams(recordIndex,DEV_BLOCK);
	}
		///
	///	データ部のデータを取得します
	///
	///	@return		レコードのパラメータ
	///	@param		レコードのインデックス
	///	@param		ブロックのインデックス
	///
	public T GetParams (int recordIndex,int blockIndex)
	{	
			if (IsBinded()==false) {
				Debug.LogError("Bindされていません");
			}


			// Blockのチェック-------------------
			if (blockIndex < 0) {
				Debug.LogError("ブロックIndex指定ミス (" +  blockIndex + ") >= " +  0);
			}
			long blockMax = GetBlockMax();
			if (blockIndex >= blockMax) {
				Debug.LogError("ブロックIndex指定ミス (" + blockIndex + ") < " + blockMax);
			}
			BlockHeader_tag block = (BlockHeader_tag)(m_blockHeader[(int)blockIndex]);

			// Recordのチェック------------------
			if (recordIndex < 0) {
				Debug.LogError("レコードIndex指定ミス (" + recordIndex + ") >= " + 0);
			}
			int recordMax = GetRecordMax(blockIndex);
			if (recordIndex >= recordMax) {
				Debug.LogError("レコードIndex指定ミス (" + recordIndex + ") < " + recordMax);
			}


			return (T)(m_params[blockIndex,recordIndex]);

	}
	//endregion

	//region Private function
   private void mapping()
	{
		 // Leaves the reader just past the 32-byte top header, where the first block header is
		 // read.
		 SetTopHeader();

		m_blockHeader = new BlockHeader_tag[m_topHeader.m_blockMax];
		for (int i = 0; i < m_topHeader.m_blockMax; i++) {
			
			m_blockHeader[i] = new BlockHeader_tag();
			
			
			//フィールドをぜんぶ参照して
			FieldInfo [] formInfo = m_blockHeader[i].GetType().GetFields();
			
			
			
			// Fields are read in the order reflection returns them, so the file layout must follow
			// that order.
			object objForm = m_blockHeader[i];
			
			// @note 属性タグをもとに構造体を読み込むとsvarで変数の中身がなくなってしまうので、方針を変えてfor文で回していくようにしました。
			foreach(FieldInfo f in formInfo)
			{
				if (f.FieldType == typeof(byte)) 
				{
					f.SetValue(objForm, m_binaryReader.ReadByte()); 
				}
				//stringではない文字列
				else if(f.FieldType == typeof(char[]))
				{
					// Only m_formID is a char array in the block header, stored as 16 bytes.
					int stringLen = 16;
					
					byte[] tempbyte =  m_binaryReader.ReadBytes(stringLen);
					Encoding enc = Encoding.UTF8;
					string tempStr = enc.GetString(tempbyte);
					
					f.SetValue(objForm,tempStr.ToCharArray());
					
				}
				else
				{
					//考えうる型を呼び出すためにぺつにそうしかできないので
					System.Func<MethodInfo, bool> Predicate=(m =>{
						return (m.Name.StartsWith("To")) && (m.ReturnType == f.FieldType);
					});
					// Picks the BitConverter To method returning the field's type, for example
					// ToUInt32 for a uint field, and converts the next SizeOf bytes from index 0.
					// A type with no such method throws.
					MethodInfo method = typeof(BitConverter).GetMethods(BindingFlags.Public | BindingFlags.Static).Where(Predicate).FirstOrDefault();
					if(method == null){
						throw new NotSupportedException("unsupported field type: "+ f.FieldType.FullName);
					}
					int sz = Marshal.SizeOf(f.FieldType);
					
					f.SetValue(objForm,method.Invoke(null, new object[]{m_binaryReader.ReadBytes(sz),0}));
					
				}
				
			}
			
			
			
			m_blockHeader[i] = (BlockHeader_tag) objForm;
			
			// BitReverse returns its argument unchanged, so these values keep the byte order
			// BitConverter decoded them with.
			m_blockHeader[i].m_flag = BitReverse(m_blockHeader[i].m_flag);
			m_blockHeader[i].m_recordMax = BitReverse(m_blockHeader[i].m_recordMax);
			m_blockHeader[i].m_recordSize = BitReverse(m_blockHeader[i].m_recordSize);
			m_blockHeader[i].m_fieldMax = BitReverse(m_blockHeader[i].m_fieldMax);
			m_blockHeader[i].m_formOffset = BitReverse(m_blockHeader[i].m_formOffset);
			m_blockHeader[i].m_dataOffset = BitReverse(m_blockHeader[i].m_dataOffset);
			
			// Variable blocks, flagged by bit 0, have no fixed form to read here.
			if ((m_blockHeader[i].m_flag & (uint)BLOCK_FLAG.BF_Variable)!=0) {
				continue;
			}
			
			// Block form offsets are relative to the top header's form area, so the two are added.
			m_binaryReader.BaseStream.Position = m_topHeader.m_formOffset + m_blockHeader[i].m_formOffset;
			// m_dataType holds the last fixed block read; setParams reloads it for each fixed
			// block.
			m_dataType = new uint[m_blockHeader[i].m_fieldMax];
			
			for(int formfIndex = 0; formfIndex < m_blockHeader[i].m_fieldMax; formfIndex++ )
			{
				m_dataType[formfIndex] = m_binaryReader.ReadUInt32();
				m_dataType[formfIndex] = BitReverse(m_dataType[formfIndex]);
			}
			
		}
	}
	


	/// <summary>
	/// パラメータをマッピングします
	/// リターン：マッピングに成功したかどうか
	/// </summary>
	/// <returns> マッピング成功したらtrue</returns>
	private bool	 mapping2 ()
	{
			
			if (IsBinded() == false)
			{
				return true;
			}

			// 一つもデータを持っていなかったら何もしない.
			if ((m_topHeader.m_blockMax)<=0) 
			{
                return true;
            }

			//比較するために便利にしとくよ〜
			int size = 0;
			foreach (BlockHeader_tag bk in m_blockHeader)
			{
                // Example: blocks with 3 and 5 records give a 2-by-5 array, leaving slots 3 and 4
                // of block 0 null.
                size = Mathf.Max(bk.m_recordMax,size);
            }
			
			// @Note ユニティの配列を作成
			m_params = new T[m_topHeader.m_blockMax,size];
			
			// 各ブロックのオブジェクト、レコードを作成 
			for (int bIndex = 0; bIndex < m_topHeader.m_blockMax; bIndex++) {
				
				BlockHeader_tag block = (BlockHeader_tag)(m_blockHeader[bIndex]);
				for (int rIndex = 0, _max = (int)block.m_recordMax; rIndex < _max; rIndex++) {
					
					// The first record that fails to parse ends mapping2 with false.
					if (setParams (rIndex, bIndex) != true)
					{
						return false;
					}
				}
			}
		return true;

	}

    //endregion

     /// <summary>
    /// 読み込みパスにフォームに定義された長さのStructを生成して、
    /// データ部分に、パースした（変換した）情報を入れるよ
    /// </summary>
    /// <param name="index">該当パターンのデータがあるindex</param>
    /// <param name="blockIndex">該当パターンのデータがあるブロック</param>
   
   
   // 初期化はなし
   // マッピングしていきながら生成の流れで
    private bool	 setParams(int index, int blockIndex)
	{
			if (IsBinded()==false) {
				Debug.LogError("Bindされていません");
				return false;
			}
			
			
			// Blockのチェック-------------------
			if (blockIndex < 0) {
				Debug.LogError("ブロックIndex指定ミス (" +  blockIndex + ") >= " +  0);
				return false;
			}
			if (blockIndex >= m_topHeader.m_blockMax) {
				Debug.LogError("ブロックIndex指定ミス (" + blockIndex + ") < " + m_topHeader.m_blockMax);
				return false;
			}
			BlockHeader_tag block = (BlockHeader_tag)(m_blockHeader[blockIndex]);
			
			// Recordのチェック------------------
			if (index < 0) {
				Debug.LogError("レコードIndex指定ミス (" + index + ") >= " + 0);
				return false;
			}
			if (blockIndex >= m_topHeader.m_blockMax) {
				Debug.LogError("レコードIndex指定ミス (" + index + ") < " + block.m_recordMax);
				return false;
			}
			


	    //多次元配列の中から該当するパラメータを見つけます
		ArrayList strOffsets = new ArrayList();
		// T is a reference type, so the object stored in m_params now is the same one filled in
		// below.
		T param = new T();

		m_params[blockIndex, index] = param;
		
		//オフセット情報からデータがスタートする場所に移動し、構造体定義から、
        //何バイトづつデータが続いていくか求めて
		//ストラクチャーのサイズ、ストラクチャーの一ブロックあたりのサイズ 

		if ((block.m_flag & (uint)BLOCK_FLAG.BF_Variable)==0) {
			// Fixed blocks reload their own form types here; a variable block reuses whatever
			// m_dataType was loaded last.
			m_binaryReader.BaseStream.Position = m_topHeader.m_formOffset + block.m_formOffset;
			m_dataType = new uint[block.m_fieldMax];
			for(int formfIndex = 0; formfIndex < block.m_fieldMax; formfIndex++ )
			{
				m_dataType[formfIndex] = BitReverse(m_binaryReader.ReadUInt32());
			}
		}

		// Unlike the form offset, the data offset is used as an absolute stream position.
		m_binaryReader.BaseStream.Position = (long)block.m_dataOffset;	
		// Each record's size is the sum of the field sizes in the block's form.
		int recordSize = 0;
		// Example: a form of S32, S16, S8 and VSTRING gives 4 + 2 + 1 + 4 = 11 bytes, so record 3
		// starts 33 bytes after the block's data offset.
		for (int k = 0; k < m_dataType.Length; k++) {
			recordSize += GetFieldSize(m_dataType[k]);
		}
		m_binaryReader.BaseStream.Position+= index * recordSize;
		
		//リフレクションを使い
		FieldInfo [] fields = param.GetType().GetFields();
		object _param = param;
		// Column j of the form fills public field j of T, so T's fields must follow the file's
		// column order one for one.
		for (int j = 0; j < fields.Length; j++) {
			
			try{
				//対応してるフラグにあわせて、C#の型からパラメータを呼び出す
				switch(m_dataType[j])
				{
					// Tag values with no case below read no bytes and leave the field at its
					// default.
					case (uint)DATA_TYPE.T_S32:
					case (uint)DATA_TYPE.T_DEF_S32:
							fields[j].SetValue(_param, BitReverse(m_binaryReader.ReadInt32()));
					break;
					
					case (uint)DATA_TYPE.T_S16:
					case (uint)DATA_TYPE.T_DEF_SHORT:
						// 16-bit and 8-bit values are widened to int before SetValue, so the
						// matching fields must be int.
						fields[j].SetValue(_param, BitReverse((int)(m_binaryReader.ReadInt16())));
						
					break;
					
					case (uint)DATA_TYPE.T_S8:
						fields[j].SetValue(_param, BitReverse((int)(m_binaryReader.ReadSByte())));
						
					break;
					
					case (uint)DATA_TYPE.T_F32:
					case (uint)DATA_TYPE.T_DEF_FX32:

							// DEF_FX32 is read as a 4-byte float, the same as F32.
							fields[j].SetValue(_param, BitReverse(m_binaryReader.ReadSingle()));
					break;
					
					case (uint)DATA_TYPE.T_HASH32:
					case (uint)DATA_TYPE.T_DEF_HASH32:
						fields[j].SetValue(_param, BitReverse(m_binaryReader.ReadUInt32()));
					break;
					case (uint)DATA_TYPE.T_VSTRING:
					case (uint)DATA_TYPE.T_DEF_STRING:
					case (uint)DATA_TYPE.T_VSTRING_UTF8:
						//リストに文字列情報の変わるタイミングを格納
						strOffsets.Add(BitReverse(m_binaryReader.ReadUInt32()));
					break;
				}
			}catch{
				
				//リフレクション挿入しているのでエラーメッセージの多次元化が容易に
				if(j < m_dataType.Length && j < fields.Length)
				{
					Debug.LogError("...<"+param.ToString()+">"+"構造体がCSVBデータと一致しません.["+((DATA_TYPE)m_dataType[j])+ "]"+fields[j].Name);
				}else if(j < m_dataType.Length)
				{
					Debug.LogError("...<"+param.ToString()+">"+"構造体がCSVBデータと一致しません.["+((DATA_TYPE)m_dataType[j])+ "]"+" ????");
				}else if(j < fields.Length)
				{
					Debug.LogError("...<"+param.ToString()+">"+"構造体がCSVBデータと一致しません.["+"????]"+ fields[j].Name);
				}else{
					Debug.LogError("...<"+param.ToString()+">"+"構造体がCSVBデータと一致しません.["+"????]"+" ????");
				}
				
				return false;
			}
		}	
		param  = (T) _param;
		
		
		Encoding enc = Encoding.UTF8;
		
		int str = 0;
		
		//先に整数型の方のマッピングが終わってないとまずいので、新しくforを回します
		FieldInfo [] Stringfields = param.GetType().GetFields();
		object _Stringparam = param;
		// Each string field, in field order, takes the next queued offset, so string fields and
		// string columns must match in count and order.
		for (int j = 0; j < Stringfields.Length; j++) {
			
			//文字列は、サイズ（データに格納されてる文字列）を調べて、読み込みスタート地点を変更してもて、
			if(Stringfields[j].FieldType == typeof(string))
			{
				m_binaryReader.BaseStream.Position = m_topHeader.m_strOffset + (uint)strOffsets[str];
				
				//サイズを求める
				int Count=0;
				// Scans at most 60000 bytes for the zero terminator. Count includes the
				// terminator, so "abc" followed by a zero gives Count 4.
				for(;Count < 60000; Count++)
				{
					int asciicode = m_binaryReader.ReadByte();
					
					//NOTICE、区切り文字Zero=終わり
					if (asciicode == 0)
					{
						Count++;
						break;
					}
				}
				
				//再び文字列の先頭にカーソルを戻す
				m_binaryReader.BaseStream.Position = m_topHeader.m_strOffset + (uint)strOffsets[str];
				
				//そのあたりまで格納
				byte[] tempbyte =  m_binaryReader.ReadBytes(Count);
				
				// The decoded text keeps the terminator as a trailing null character, which is
				// trimmed just below.
				string tempStr = enc.GetString(tempbyte);
				
				//終端文字を削除
				tempStr = tempStr.TrimEnd('\0');
				
				Stringfields[j].SetValue(_Stringparam,tempStr);
				
				str++;
			}
			
		}
		param =(T) _Stringparam;
		return true;
	}

	//硬直、Endian
	private void SetTopHeader()
	{
		//カラムを巡回して
		FieldInfo [] formInfo = m_topHeader.GetType().GetFields();
		
		
		object objForm = m_topHeader;


		//フィールドを、要素は単機者とかにしていくあくしょん！
		foreach(FieldInfo f in formInfo)
		{
			if (f.FieldType == typeof(byte)) 
			{
				f.SetValue(objForm, m_binaryReader.ReadByte()); 
			}
			//以下の2項は特別なパターンの呼び出し方です。
			else if(f.FieldType == typeof(char[]))
			{
				// Each of the two char-array fields is 4 bytes in the file.
				int stringLen = 4;
				
				byte[] tempbyte =  m_binaryReader.ReadBytes(stringLen);
				Encoding enc = Encoding.UTF8;
				string tempStr = enc.GetString(tempbyte);
				
				f.SetValue(objForm,tempStr.ToCharArray());
				
			}
			else
			{
				//考えうる型を呼び出すためにぺつにそうしかできないので
				System.Func<MethodInfo, bool> Predicate=(m =>{
					return (m.Name.StartsWith("To")) && (m.ReturnType == f.FieldType);
				});
				MethodInfo method = typeof(BitConverter).GetMethods(BindingFlags.Public | BindingFlags.Static).Where(Predicate).FirstOrDefault();
				if(method == null){
					throw new NotSupportedException("unsupported field type: "+ f.FieldType.FullName);
				 }
				int sz = Marshal.SizeOf(f.FieldType);
				
				f.SetValue(objForm,method.Invoke(null, new object[]{m_binaryReader.ReadBytes(sz),0}));
				
			}
			
		}
		m_topHeader = (TopHeader_tag) objForm;
		m_topHeader.m_blockMax = BitReverse(m_topHeader.m_blockMax);
		m_topHeader.m_formOffset = BitReverse(m_topHeader.m_formOffset);
		m_topHeader.m_strOffset = BitReverse(m_topHeader.m_strOffset);
		m_topHeader.m_vFormOffset = BitReverse(m_topHeader.m_vFormOffset);
		m_topHeader.m_vDataOffset = BitReverse(m_topHeader.m_vDataOffset);
		m_topHeader.m_mappingAddr = BitReverse(m_topHeader.m_mappingAddr);
    }

#region BitReverse 
	/// <summary>
	/// All three overloads return their input as is, so every multi-byte value keeps the byte order
	/// BinaryReader or BitConverter produced.
	/// </summary>
	private int BitReverse(int integer)
            
	{
			return integer;
	}
	
	private uint BitReverse(uint integer)
	{
		return integer;
	}

    private float BitReverse(float floater)
    {
        return floater;
    }
	
#endregion

	/// <summary>
	/// Bytes a column of this type occupies in a record: 2 for 16-bit, 1 for 8-bit, and 4 for all
	/// others, including string offsets.
	/// </summary>
	private int GetFieldSize(uint dataType)
	{
		switch(dataType)
		{
			case (uint)DATA_TYPE.T_S16:
			case (uint)DATA_TYPE.T_DEF_SHORT:
				return sizeof(short);
			case (uint)DATA_TYPE.T_S8:
				return sizeof(sbyte);
			default:
				return sizeof(uint);
		}
	}

	/// <summary>
	/// Reads index consecutive 2-byte VREC_FORM_tag records starting at position, copying each
	/// through unmanaged memory and unmarshaling it.
	/// </summary>
	private VREC_FORM_tag[] GetVrecForm(long position, int index)
	{
		VREC_FORM_tag[] vrecForm = new VREC_FORM_tag[index];
		
		m_binaryReader.BaseStream.Position = position;
		for (int i = 0; i < index; i++)
		{
			int size = Marshal.SizeOf(typeof(VREC_FORM_tag));
			IntPtr member = IntPtr.Zero;
			member = Marshal.AllocHGlobal(size);
			
			Marshal.Copy(m_binaryReader.ReadBytes((int)size), 0, member, (int)size);
			
			vrecForm[i] = (VREC_FORM_tag) Marshal.PtrToStructure(member, typeof(VREC_FORM_tag));
		}	
		
		return vrecForm;
	}



	private enum BLOCK_FLAG 
	{	/// このブロック内は流動化している
		/// <summary>
		/// Bit tested against a block's m_flag to mark a variable block.
		/// </summary>
		BF_Variable		= 0x0001,	// 1 << 0
	};

	/// <summary>
	/// Members take consecutive values from 0 in declaration order, and setParams compares these
	/// values with tags read from the form. Inserting or reordering members changes which tag each
	/// name matches.
	/// </summary>
	private enum DATA_TYPE
	{
		T_DUMMY = 0,//獲得失敗
		
		T_STRING,//CSVで言うとこの文字列
		T_S32,//CSVで言うとこの整数
		T_F32,//CSVで言うとこの浮動小数点
		
		
		T_FLAG,
		T_S16,
		T_S8,
		
		T_VSTRING,
		
		T_FX32,
		T_STRING16,
		
		T_DEF_S32,
		T_DEF_FX32,
		
		T_DEF_STRING,
		
		T_VSTRING_UTF,
		
		T_STRING4,
		T_STRING8,
		T_STRING12,
		T_DEF_STRING4,
		
		T_DEF_STRING8,
		T_DEF_STRING12,
		T_DEF_STRING16,
		
		T_CHAR4,
		T_CHAR8,
		T_DEF_CHAR4,
		
		T_DEF_CHAR8,
		
		T_HASH32,
		T_DEF_HASH32,

		T_VSTRING_UTF8,
		
		T_DEF_SHORT,
		
		TYPE_MAX,
	};

}
//endregion  
