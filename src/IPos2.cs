#region 说明
//////////////////////////////////////////////////////////////////////////
// 
/// @brief    坐标
//
// moidfy 2014-08-25 
//////////////////////////////////////////////////////////////////////////
#endregion

#region 引用
using UnityEngine;
#endregion

/// <summary>
/// Value type holding an integer 2D coordinate; assignment copies it, so calling Set on a copy
/// leaves the original unchanged.
/// </summary>
public struct IPos2
{
    public int x;
    public int y;

    public IPos2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
    public IPos2(IPos2 pos)
    {
        this.x = pos.x;
        this.y = pos.y;
    }

    public void Set(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// Returns false for null or any object that is not an IPos2; otherwise it compares both
    /// components, just as the == operator does.
    /// </summary>
    public override bool Equals (object obj)
    {
        if (!(obj is IPos2))
        {
            return false;
        }
        var pos = (IPos2)obj;
        return x == pos.x && y == pos.y;
    }

    public override int GetHashCode ()
    {
        return 0;
    }


    /// <summary>
    /// Works per component, so the result can match neither input: Max((1,5),(3,2)) is (3,5), and
    /// Min of the same pair is (1,2).
    /// </summary>
    public static IPos2 Max(IPos2 a, IPos2 b)
    {
        return new IPos2(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
    }
    public static IPos2 Min(IPos2 a, IPos2 b)
    {
        return new IPos2(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y));
    }

    #region 操作符
    public static IPos2 operator +(IPos2 a, IPos2 b)
    {
        return new IPos2(a.x + b.x, a.y + b.y);
    }

    public static IPos2 operator -(IPos2 a, IPos2 b)
    {
        return new IPos2(a.x- b.x, a.y - b.y);
    }

    /// <summary>
    /// The scalar is applied to both axes, so (2,3)+1 is (3,4).
    /// </summary>
    public static IPos2 operator +(IPos2 a, int t)
    {
        return new IPos2(a.x + t, a.y + t);
    }
    public static IPos2 operator -(IPos2 a, int t)
    {
        return new IPos2(a.x - t, a.y - t);
    }
    public static IPos2 operator *(IPos2 a, int t)
    {
        return new IPos2(a.x * t, a.y * t);
    }
    public static IPos2 operator *(int t, IPos2 a)
    {
        return new IPos2(t * a.x, t * a.y);
    }
    /// <summary>
    /// Integer division truncates toward zero on each axis, so (-3,5)/2 gives (-1,2); a t of 0
    /// throws DivideByZeroException.
    /// </summary>
    public static IPos2 operator /(IPos2 a, int t)
    {
        return new IPos2(a.x / t, a.y / t);
    }
    public static bool operator ==(IPos2 a, IPos2 b)
    {
        return a.x == b.x && a.y == b.y;
    }
    public static bool operator !=(IPos2 a, IPos2 b)
    {
        return a.x != b.x || a.y != b.y;
    }
    #endregion
}
