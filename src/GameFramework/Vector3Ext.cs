/*
 * Extension helpers for Unity's Vector3: distances, projections onto two-axis planes, copies with
 * one component replaced, a near-zero test and a mapping from two values to a point on the unit
 * sphere.
 */
using System;
using GameFramework.Math;
using UnityEngine;

namespace GameFramework
{
	public static class Vector3Ext
	{
		public static float DistanceTo(this Vector3 v1, Vector3 v2)
		{
			return Vector3.Distance(v1, v2);
		}
		
		/// <summary>
		/// Skips the square root, so it fits comparing distances without needing their true
		/// lengths.
		/// </summary>
		public static float SqrDistanceTo(this Vector3 v1, Vector3 v2)
		{
			return (v1 - v2).sqrMagnitude;
		}
		
		public static Vector2 ToVector2XZ(this Vector3 v)
		{
			return new Vector2(v.x, v.z);
		}
		
		public static Vector2 ToVector2XY(this Vector3 v)
		{
			return new Vector2(v.x, v.y);
		}
		
		public static Vector2 ToVector2YZ(this Vector3 v)
		{
			return new Vector2(v.y, v.z);
		}
		
		public static Vector3 WithX(this Vector3 v, float x)
		{
			return new Vector3(x, v.y, v.z);
		}
		
		public static Vector3 WithY(this Vector3 v, float y)
		{
			return new Vector3(v.x, y, v.z);
		}
		
		public static Vector3 WithZ(this Vector3 v, float z)
		{
			return new Vector3(v.x, v.y, z);
		}
		
		public static bool IsZero(this Vector3 v)
		{
			// Each component must lie within 0.00001 of zero; the default epsilon is not used.
			return v.x.AreEqual(0.0f, 0.00001f) && v.y.AreEqual(0.0f, 0.00001f) && v.z.AreEqual(0.0f, 0.00001f);
		}
		
		/// <summary>
		/// Taking Acos of 2v-1 spreads the points evenly over the sphere's surface when u and v are
		/// uniform in [0,1], and y is the polar axis. For example, u=0 and v=1 give latitude 0 and
		/// the point (0,1,0). A v outside [0,1] makes Acos return NaN.
		/// </summary>
		public static Vector3 PointOnSphere(float u, float v)
		{
			// Longitude |||
			float longitude = 2f * Mathf.PI * u;
			
			// Latitude ---
			float latitude = Mathf.Acos(2f * v - 1f);
			
			// Convert from spherical coordinates to rectangular.
			float x = Mathf.Sin(latitude) * Mathf.Cos(longitude);
			float y = Mathf.Cos(latitude);
			float z = Mathf.Sin(latitude) * Mathf.Sin(longitude);
			
			return new Vector3(x, y, z);
		}
		
		public static string ToString(object o)
		{
			Vector3 v = (Vector3) o;
			return "(" + v.x + ", " + v.y + ", " + v.z + ")";
		}
	}
}
