/*
 * A serializable integer 3D vector with a zero value and component-wise addition of x, y and z.
 */
using UnityEngine;

[System.Serializable]
public struct IntVector3
{
	public int x;
	public int y;
	public int z;

	public IntVector3(int x, int y, int z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public static IntVector3 zero
	{
		get { return new IntVector3(0,0,0); }
	}

	public static IntVector3 operator +(IntVector3 a, IntVector3 b)
	{
		// Structs are passed by value, so editing a here returns the sum without changing either
		// operand.
		a.x += b.x;
		a.y += b.y;
		a.z += b.z;
		return a;
	}
}
