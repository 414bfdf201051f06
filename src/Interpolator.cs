/*
 * Eases a float from a start value to an end value over a duration, using one of several curve
 * shapes. The caller advances it with Update, either by frame time or by an explicit delta, and
 * reads the current value with Get. IsCompleted turns true once the shaped progress reaches 1.
 * Init or the reset methods clear the timer, so one instance can be reused for later runs.
 */
using UnityEngine;

public class Interpolator {
	public enum EaseType{Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut}
	private EaseType type;
	private float start;
	private float end;
	private float duration;
	private bool done = false;
	private float timer = 0;
	private float value = 0;
	public bool steeperCurves = false;
	
	private Interpolator(EaseType type)
	{
		this.type = type;
	}
	
	private Interpolator(EaseType type, float start, float end, float duration)
	{
		this.type = type;
		Init (start, end, duration);
	}
	
	public static Interpolator CREATE(EaseType type)
	{
		return new Interpolator(type);
	}
	
	public static Interpolator CREATE(EaseType type, float start, float end, float duration)
	{	
		return new Interpolator(type, start, end, duration);
	}
	
	public float GetStart ()
	{
		return start;
	}
	
	public float GetEnd ()
	{
		return end;
	}
	
	public float GetDuration ()
	{
		return duration;
	}
	
	public void Init (float start, float end, float duration)
	{
		this.start		= start;
		this.end		= end;
		this.duration	= duration;
		done			= false;
		timer			= 0;
		value			= 0;
	}
	
	public float Get()
	{
		return value;
	}
	
	public bool IsCompleted ()
	{
		return done;
	}
	
	public void SetToBeginning ()
	{
		done = false;
		timer = 0;
		value = 0;
	}
	
	public void SetToBeginningReverse ()
	{
		// Swapping start and end makes the next run go backwards, so repeated calls alternate
		// direction.
		float temp = start;
		start = end;
		end = temp;
		
		done = false;
		timer = 0;
		value = 0;
	}
	
	public void SetToEnd()
	{
		// This does not set done, so the next Update completes the interpolator.
		timer = duration;
		value = end;
	}

	public void Update ()
	{
		Update (Time.deltaTime);
	}
	
	public void Update (float delta)
	{
		timer += delta;
		// The clamp makes an overshooting delta land exactly on the duration, and a negative delta
		// can never push the timer below zero.
		timer = Mathf.Clamp(timer, 0, duration);
		// A zero duration is at its end at once.
		float percent = duration > 0 ? Mathf.Clamp01(timer / duration) : 1f;
		
		switch(type)
		{
		case EaseType.EaseIn:
			// This is a quarter sine that starts slowly, so at percent 0.5 it gives 1 - sin(π/4),
			// about 0.293.
			percent = 1f - Mathf.Sin(Mathf.PI * 0.5f * (1f - percent));
			
			if(steeperCurves)
				percent *= percent;
			break;
		case EaseType.EaseOut:
			percent = Mathf.Sin(Mathf.PI * 0.5f * percent);
			
			if(steeperCurves) {
				percent = 1-percent;
				percent = 1f - (percent * percent);
			}
			break;
		case EaseType.EaseInOut:
			// Subtracting one sine period flattens both ends, so 0.25 gives about 0.091 and 0.5
			// stays at 0.5.
			percent = percent - Mathf.Sin(percent * 2 * Mathf.PI) / (2 * Mathf.PI);
			
			if(steeperCurves) {
				// The value is mapped to -1..1 and folded by its sign, so each half gets 1-(1-x)²
				// and the curve stays symmetric about 0.5.
				percent = percent * 2 -1;
				float sign = Mathf.Sign(percent);
				percent = 1 - Mathf.Abs(percent);
				percent = 1 - (percent * percent);
				percent = (sign * percent) * 0.5f + 0.5f;
			}
			break;
		case EaseType.BounceIn:
			percent = BounceLogic(percent);
			break;
		case EaseType.BounceOut:
			// This mirrors BounceLogic in both axes, so the bounces happen near the start rather
			// than the end.
			percent = 1 - BounceLogic(1-percent);
			break;
		}
		
		value = (percent * (end - start)) + start;
		
		// Done depends on the shaped percent, not on the raw timer.
		if(percent >= 1.0f)
		{
			done = true;
		}
	}
	
	/// <summary>
	/// Four parabola arcs of the same width factor give decreasing bounces, mapping 0 to 0 and 1 to
	/// about 1.
	/// </summary>
	private float BounceLogic (float val)
	{
		if (val < 0.363636f) {
			val = 7.5625f * val * val;
		} else if (val < 0.727272f) {
			val -= 0.545454f;
			val = 7.5625f * val * val + 0.75f;
		} else if (val < 0.90909f) {
			val -= 0.818181f;
			val = 7.5625f * val * val + 0.9375f;
		} else {
			val -= 0.9545454f;
			val = 7.5625f * val * val + 0.984375f;
		} 
		return val;
	}
}
