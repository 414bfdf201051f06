/*
 * Fades the material's _Alpha property from startAlpha to endAlpha over the time given to Init.
 * The registered finish callbacks run once for each fade.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlackFadeInOutShader : MonoBehaviour 
{
	public float startAlpha;
	public float endAlpha;
	public float alpha;

	bool isFinishedCalled = false;

	List<EventDelegate> onFinished = new List<EventDelegate>();
	Interpolator interpolator;

	void Awake()
	{
		alpha = 0;
        interpolator = Interpolator.CREATE(Interpolator.EaseType.Linear, 0, 1, 0.0001f);
    }

	/// <summary>
	/// Restarts the interpolator from 0 to 1 and clears the finished flag. The alpha parameter
	/// becomes endAlpha; the alpha field is not touched here.
	/// </summary>
	public void Init(float start, float alpha, float time)
	{
		isFinishedCalled = false;
		startAlpha = start;
		endAlpha = alpha;
        interpolator.Init(0, 1, time);
    }
	
	public void SetOnFinished(EventDelegate del)
	{
		EventDelegate.Set(onFinished, del);
	}

	public void Update()
	{
		interpolator.Update(Time.deltaTime);

		alpha = Mathf.Lerp(startAlpha, endAlpha, interpolator.Get());
		
		renderer.material.SetFloat("_Alpha", alpha);

		if(interpolator.IsCompleted() && !isFinishedCalled)
		{
			isFinishedCalled = true;
			EventDelegate.Execute(onFinished);
		}
	}
}
