/*
 * Converts between 3D vectors and ground-plane 2D vectors, pairing x/z with x/y.
 */
using UnityEngine;

public static class Extensions{
	
	// Y軸を無視した二次元ベクトルにする
	public static Vector2 ToVector2xz(this Vector3 v){

		return new Vector2(v.x, v.z);
	}
	
	// Y軸を０として三次元ベクトルにする
	public static Vector3 ToVector3xz(this Vector2 v){
		
		return new Vector3(v.x, 0, v.y);
	}
}
