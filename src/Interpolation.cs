/*
 * Eases a value or rectangle from one end to the other over a duration starting at startTime. It
 * reads Time.time on each call, so callers call again every frame to move on.
 */
using UnityEngine;

public class Interpolation
{
	/// <summary>
	/// The value at Time.time between from and to, the progress held between 0 and 1.
	/// </summary>
	public static float linearInterpolate(float from, float to, float duration, float startTime){
		return from+(to-from)*progress(duration, startTime);
	}
	
	public static float cubicInterpolate(float from, float to, float duration, float startTime){
		// Cubic starts slowly: halfway through the duration p is 0.5 and the value has gone 12.5%
		// of the way.
		float p=progress(duration, startTime);
		return from+(to-from)*p*p*p;
	}
	
	public static float sqrtInterpolate(float from, float to, float duration, float startTime){
		// Square root starts quickly: a quarter of the way through the duration, the value is
		// already halfway.
		return from+(to-from)*Mathf.Sqrt(progress(duration, startTime));
	}
	
	public static Rect cubicRectangleInterpolate(Rect fromRect, Rect toRect, float duration, float startTime){
		return new Rect(cubicInterpolate(fromRect.x, toRect.x, duration, startTime), cubicInterpolate(fromRect.y, toRect.y, duration, startTime),
			cubicInterpolate(fromRect.width, toRect.width, duration, startTime), cubicInterpolate(fromRect.height, toRect.height, duration, startTime));
	}
	
	private static float progress(float duration, float startTime){
		// The clamp holds the value at from before startTime and at to once the duration is over.
		return Mathf.Clamp01((Time.time-startTime)/duration);
	}
}
