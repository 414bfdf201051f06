/*
 * Animates dialogs in and out and hides them afterwards. OnEnable rewinds every child Animation
 * and plays it forward. Dismiss plays the animations backward from their end and records the real
 * time. Update deactivates the object and runs the onFinished callbacks once 0.19 seconds of real
 * time have passed, and it steps the animations by hand when the game is paused.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogDismissListener : MonoBehaviour
{
	//对话框dismiss的整个时间，让动画播放完成，这个时间没有什么准确性，所以我都是用动画时长加0.02比较合适
	private const float DIALOG_DISMISS_DURATION = 0.19f;
	
	private List<EventDelegate> onFinished = new List<EventDelegate>();

	private bool dismiss;

	private float startTime;
	private Animation[] childAnimations;

	void Awake()
	{
		childAnimations = transform.GetComponentsInChildren<Animation>();
	}

	public void SetOnFinished(EventDelegate del)
	{
		// EventDelegate.Set replaces the contents of the list with del, so only the most recent
		// callback is kept.
		EventDelegate.Set(this.onFinished, del);
	}

	void OnEnable()
	{
		//防止嵌套
		dismiss = false;
		//某些时候childAnimations会空
		if (childAnimations == null)
		{
			childAnimations = transform.GetComponentsInChildren<Animation>();
		}
		for (int i = 0; i < childAnimations.Length; i++)
		{
			foreach (AnimationState state in childAnimations[i])
			{
				state.speed = 1;
				state.time = 0;
			}
			childAnimations[i].Play();
		}
		Debug.Log("========= dialog on enable" + name);
	}

	
	//对话框是否正在dismiss
	public bool IsDismissing()
	{
		return dismiss;
	}
	
	//dismiss对话框
	public void Dismiss()
	{
		if (dismiss)
		{
			return;
		}
		dismiss = true;
		startTime = Time.realtimeSinceStartup;
		if (childAnimations == null)
		{
			childAnimations = transform.GetComponentsInChildren<Animation>();
		}
		for (int i = 0; i < childAnimations.Length; i++)
		{
			foreach (AnimationState state in childAnimations[i])
			{
				state.speed = -1;
				state.time = state.length;
			}
			childAnimations[i].Play();
		}
	}

	void Update()
	{
		//如果暂停游戏的话，要处理动画
		if (childAnimations != null && Time.timeScale < 0.1f)
		{
			for (int i = 0; i < childAnimations.Length; i++)
			{
				if (childAnimations[i].isPlaying)
				{
					AnimationClip clip = childAnimations[i].clip;
					if (clip != null)
					{
						// The clip advances by its speed times the real delta time, so a reversing
						// clip (speed -1) still moves backward while timeScale has stalled Unity's
						// own playback.
						childAnimations[i][clip.name].time += childAnimations[i][clip.name].speed * RealTime.deltaTime;
						childAnimations[i].Sample();
					}
				}
			}
		}
		if (!dismiss)
		{
			return;
		}
		// Using real time keeps a dialog closable while timeScale is 0.
		if (Time.realtimeSinceStartup - startTime > DIALOG_DISMISS_DURATION)
		{
			//动画播放完毕，隐藏对话框
			this.gameObject.SetActiveRecursively(false);
			EventDelegate.Execute(this.onFinished);
		}
	}
}
