/*
 * Four Unity components move a material's main texture offset every frame. Two of them step
 * through a sprite sheet of splitNum by splitNum cells, turning a float frame number into a column
 * and row offset. The other two scroll the texture with elapsed time. The first sheet animator can
 * limit frames to a range and either wrap or reverse at the ends.
 */
using UnityEngine;

// パーティクルテクスチャアニメーションパラメータ
public class cTexAnime : MonoBehaviour
{

	public Material		SelectMaterial;	// 選択マテリアル
	public float		animeNum;		// アニメ開始番号
	public int			splitNum	= 2;	// 分割数
	public float		animeSpeed	= 4.0f;	// アニメ速度
	public int			range		= 0;	// アニメ番号参照範囲
	public bool			pingPong	= false;// ピンポン再生
	public float		curAnimeNum = 0;	// 現在の再生番号

	private int			curRange	= 0;	// 現在の参照範囲
	private float		animeDir	= 1;	// アニメーション再生方向
    
	// 開始
	void Start() {
		curAnimeNum = animeNum;
	}

	// 更新
	void Update()
	{
		if(0 < splitNum){
			float uvSize = 1.0f / splitNum;
			// Kept so ping-pong can undo an overshooting step.
			float orgAnum = curAnimeNum;
			
			// UVオフセット反映
			int numX = (int)curAnimeNum % splitNum;
			// For example, splitNum 2 and frame 3.7 give column 1 and row 1, so the offset is
			// (0.5, -0.5); V is negated so rows run downward.
			int numY = ((int)curAnimeNum / splitNum) % splitNum;
			float offU = numX * uvSize;
			float offV = -numY * uvSize;
			if(SelectMaterial){
				SelectMaterial.SetTextureOffset("_MainTex", new Vector2(offU, offV));
			}else{		
				renderer.material.SetTextureOffset("_MainTex", new Vector2(offU, offV));
			}

			// アニメーション番号更新
			curAnimeNum += animeSpeed * Time.deltaTime * animeDir;

			// 参照範囲算出
			if(0 == range || range > splitNum * splitNum){
				// Zero or an oversized range means all cells are used.
				curRange = splitNum * splitNum;
			} else {
				curRange = range;
			}

			if(curAnimeNum > curRange || curAnimeNum < 0){
				if(pingPong){
					// ピンポン再生
					animeDir *= -1;	// 再生方向反転
					// Without ping-pong, the value wraps instead, e.g. range 4 and 4.2 become 0.2.
					curAnimeNum = orgAnum;
				}else{
					// 先頭にオフセット
					curAnimeNum -= curRange * animeDir;
				}
			}
		}
	}
}

// パーティクルテクスチャスクロールパラメータ
public class cTexScroll : MonoBehaviour
{
	public	float	scrollV		= 0.0f;	// V方向スクロールレート
	public	float	scrollH		= 0.5f;	// H方向スクロールレート

	// 更新
	void Update() {
		// The offset is computed from total time rather than accumulated.
		float offU = Time.time * scrollH;
		float offV = Time.time * scrollV;
		renderer.material.SetTextureOffset("_MainTex", new Vector2(offU, offV));
	}
}

// 羽パーティクルテクスチャアニメーションパラメータ
public class cTexAnimeWing : MonoBehaviour
{
	public	float	animeNum;		// 現在のアニメ番号
	public	int		splitNum	= 2;	// 分割数
	public	float	animeSpeed	= 4.0f;	// アニメ速度

	// 更新
	void Update() {
		if(0 < splitNum){
			float uvSize			= 1.0f / splitNum;
			
			// UVオフセット反映
			int numX 				= (int)animeNum % splitNum;
			// animeNum never wraps, but the modulo repeats the sheet.
			int numY 				= ((int)animeNum / splitNum) % splitNum;
			float offU 				= numX * uvSize;
			float offV 				= -numY * uvSize;
			renderer.material.SetTextureOffset("_MainTex", 
							new Vector2(offU , offV));
			// アニメーション番号更新
			animeNum 				+= animeSpeed * Time.deltaTime;
		}
	}
}

// 羽パーティクルテクスチャスクロールパラメータ
public class cTexScrollWing : MonoBehaviour
{
	public	float	scrollV		= 0.0f;	// V方向スクロールレート
	public	float	scrollH		= 0.5f;	// H方向スクロールレート

	// 更新
	void Update() {
		float offU = Time.time * scrollH;
		float offV = Time.time * scrollV;
		renderer.material.SetTextureOffset("_MainTex", 
						new Vector2(offU , offV));
	}
}
