using UnityEngine;

using System;

public class RMMTool
{
	/// <summary>
	/// スタート地点（北向き））
	/// </summary>
	public const int NORTH = 0;
	/// <summary>
	/// スタート地点（東向き）
	/// </summary>
	public const int EAST = 1;
	/// <summary>
	/// スタート地点（南向き）
	/// </summary>
	public const int SOUTH = 2;
	/// <summary>
	/// スタート地点（西向き）
	/// </summary>
	public const int WEST = 3;
	/// <summary>
	/// 矩形方向の数
	/// </summary>
	public const int NUM_DIR = 4;
	/// <summary>
	/// サイコロを振る（min,max とも含む）
	/// </summary>
	/// <returns>The dice.</returns>
	/// <param name="min">Minimum value.</param>
	/// <param name="max">Max value.</param>
	public static int	Dice( int min, int max ){
		// Random.Range with ints excludes the maximum, hence the +1 so max can be rolled.
		if( min < max ){
			return	UnityEngine.Random.Range( min, max + 1 );
		}else{
			// Also covers reversed bounds, which return min without a roll.
			return	min ;	// min >= max だったらそのまま
		}
	}
	/// <summary>
	/// 指定された配列をランダムにシャッフルする
	/// </summary>
	/// <param name="array">Array.</param>
	/// <param name="cnt">Count.</param>
	public	static void Shuffle( int[] array, int cnt )
	{
		// Swaps cnt random pairs, not a full Fisher-Yates pass; a pair can be the same slot, and
		// an empty array makes the index out of range.
		for( int pos = 0; pos < cnt; pos++ ){
			int	r1 = Dice( 0, (array.Length - 1) );
			int	r2 = Dice( 0, (array.Length - 1) );
			int	tmp = array[r1];
			array[r1] = array[r2];
			array[r2] = tmp;
		}
	}
}
