/*
 * A serializable integer 2D vector with a zero value and component-wise addition.
 */
using UnityEngine;

[System.Serializable]
public struct IntVector2
{
	public int x;
	public int y;
	
	public IntVector2(int x, int y)
	{
		this.x = x;
		this.y = y;
	}
	
	public static IntVector2 zero
	{
		get { return new IntVector2(0,0); }
	}
	
	public static IntVector2 operator +(IntVector2 a, IntVector2 b)
	{
		// a is a copy, so changing it leaves the caller's operand untouched.
		a.x += b.x;
		a.y += b.y;
		return a;
	}
}
