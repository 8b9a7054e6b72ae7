/*
 * Shows a floating "+score" label by replaying its alpha and position tweens from the start each
 * time SetScore is called.
 */
using UnityEngine;

public class UIScoremeterAddScore : MonoBehaviour
{
	public TweenPosition tweenPosition;
	public TweenAlpha tweenAlpha;
	public UILabel labelScore;

	Vector3	_startPos;

	void Awake()
	{
		// The start position is captured once, so each replay begins from the same place.
		_startPos = transform.localPosition;
	}

	public void SetScore(int score)
	{
		// A score of 150 shows as "+150".
		labelScore.text = string.Format("+{0}", score);

		transform.localPosition = _startPos;
		tweenAlpha.ResetToBeginning();
		tweenPosition.ResetToBeginning();

		tweenAlpha.PlayForward();
		tweenPosition.PlayForward();

		gameObject.SetActive(true);
	}
}
