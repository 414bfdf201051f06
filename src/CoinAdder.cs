/*
 * Shows a coin total that counts toward a target. AddMoney sets the target either at once or
 * animated, with a scale pop. Animated gaps under 60 close over 10 frames, larger gaps over 60.
 */
using UnityEngine;
using DG.Tweening;

[ExecuteInEditMode]
public class CoinAdder : MonoBehaviour {

	public UILabel textCoin;
	
	int coinCount;
	int coinCountTarget;
	int coinCountDelta = 1;
	float timeLast;

	void Awake()
	{
		if(textCoin == null)
		{
			LogUtils.error("no uilabel found");
			enabled = false;
		}
	}

	void Update()
	{
		if(coinCount == coinCountTarget)
			return;

		// Each frame moves the count by gap / coinCountDelta and lowers the divisor, so the count
		// lands within that many frames. For example, 0 to 30 with delta 10 steps by 3 per frame
		// and arrives in 10 frames.
		coinCount += (coinCountTarget - coinCount) / coinCountDelta;
		coinCountDelta--;
		if(coinCountDelta < 1)
			coinCountDelta = 1;

		UpdateText();
	}

	void UpdateText()
	{
		textCoin.text = coinCount.ToString();
	}

	public void AddMoney(int target, bool animate)
	{
		if(!animate)
		{
			coinCount = coinCountTarget = target;
			UpdateText();
			return;
		}

		if(target == coinCount)
		{
			coinCountTarget = target;
			UpdateText();
			return;
		}
		
		coinCountTarget = target;
	
		if(Mathf.Abs(target - coinCount) < 60)
			coinCountDelta = 10;		
		else
			coinCountDelta = 60;

		AddEffect();
	}

	void AddEffect()
	{
		// Pops at most once per half second of real time: it scales to 1.4 in 0.2 s, holds for 0.2
		// s, then returns in 0.2 s.
		if(transform == null || Time.realtimeSinceStartup-timeLast <= 0.5f)
			return;
		timeLast = Time.realtimeSinceStartup;

		Sequence mySequence = DOTween.Sequence();
		Tweener tweener1 = transform.DOScale(new Vector3(1.4f, 1.4f, 1f), 0.2f);
		Tweener tweener2 = transform.DOScale(Vector3.one, 0.2f);

		mySequence.Append(tweener1);	
		mySequence.AppendInterval(0.2f);	
		mySequence.Append(tweener2);
	}
}
