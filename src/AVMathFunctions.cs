/*
 * Static 2D helpers for number formatting, rotation, distances, angles and quadratic Bezier
 * points, with angles in degrees.
 */
using UnityEngine;
using System;

public class AVMathFunctions {

	/**
	 * Method returns a string value of the int passed in with a seperaor of "text" to every
	 * 3 digits. Used to show 1,000,000 instead of 1000000
	 */
	public static string NumberCoder(int yourNum, string seperater)
    {
		// Example: 1234567 with "," has length 7, separators go before i = 1 and i = 4, giving
		// 1,234,567; for -123456 the check on "-" skips i = 1, giving -123,456.
		string number = yourNum + string.Empty;
		int length = number.Length;
		number = string.Empty;
		for (int i = 0; i < length; i++) {
			if ((length - i) % 3 == 0 && i != 0 && number != "-") {
				number += seperater;
			}
			number += (yourNum + string.Empty).ToCharArray () [i];
		}
		return number;
		
	}

	public static Vector2 RotatePoint(Vector2 p, Vector2 o, double d){
		float DegToRad = 0.0174532925f;
		Vector2 newPosition;
		newPosition = new Vector2 ();
		p.x = p.x - o.x;
		p.y = p.y - o.y;
		// Rotates p about o by d degrees: shift o to the origin, apply the 2D rotation matrix,
		// shift back.
		newPosition.x = (float)((p.x * Math.Cos(d*DegToRad)) - (p.y * Math.Sin(d*DegToRad)));
		newPosition.y = (float)((Math.Sin(d*DegToRad) * p.x) + (Math.Cos(d*DegToRad) * p.y));
		newPosition.x = newPosition.x + o.x;
		newPosition.y = newPosition.y + o.y;
		return newPosition;
	}

	public static float DistanceBetweenPoints(Vector2 p1, Vector2 p2){
		double xdif = p1.x - p2.x;
		double ydif = p1.y - p2.y;

		return Mathf.Sqrt ((float)((xdif*xdif) + (ydif * ydif)));
	}

	/// <summary>
	/// Squared distance, for comparisons without a square root.
	/// </summary>
	public static double DistanceBetweenPointsSqr(Vector2 p1, Vector2 p2){
		double xdif = p1.x - p2.x;
		double ydif = p1.y - p2.y;

		return ((xdif*xdif) + (ydif * ydif));
	}

	public static double AngleBetweenTwoPoints(Vector2 p1, Vector2 p2){
		if (p1.x == p2.x && p1.y == p2.y ) {
			return 0;
		} else {
			// Angle of the vector from p2 to p1 in degrees, from -180 to 180.
			return Mathf.Atan2 (p1.y - p2.y, p1.x - p2.x) * 180 / Mathf.PI;
		}
	}
		
	internal static float RadiansToDegrees(float p)
	{
		return ((p / Mathf.PI) * 180);
	}


	internal static float DegreesToRadians(float p)
	{
		return ((p * Mathf.PI)/180);
	}


	public static Vector2 bezierCurvePoint(Vector2 p1, Vector2 p2, Vector2 p3, float progress){
		// progress is a percentage, 0 to 100. Example: p1 (0,0), p2 (10,0), p3 (10,10) at 50 gives
		// i (5,0), j (10,5) and z (7.5,2.5).
		float scale = (progress/100f);
		float xdif, ydif;
		xdif = p2.x - p1.x;
		ydif = p2.y - p1.y;



		Vector2 i = new Vector2((p1.x + (xdif * scale)) , (p1.y + (ydif * scale)));

		xdif = p3.x - p2.x;
		ydif = p3.y - p2.y;

		Vector2 j = new Vector2((p2.x + (xdif * scale)) , (p2.y + (ydif * scale)));

		xdif = j.x - i.x;
		ydif = j.y - i.y;

		Vector2 z = new Vector2((i.x + (xdif * scale)), (i.y + (ydif * scale)));


		return z;
	}
}
