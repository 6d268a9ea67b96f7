/*
 * Pops up a chain count at a world position and plays the disappear tween one second after the
 * latest call.
 */
using UnityEngine;

public class HLChainCounter : MonoBehaviour 
{
	public UILabel figureLabel;

	public TweenScale appearTween;

	public TweenScale disappearTween;

	public void ShowChain(int chain, Vector3 position)
	{
		// Dropping the pending Hide means repeated chains restart the one-second timer instead of
		// hiding early.
		CancelInvoke();
		Invoke("Hide", 1);

		figureLabel.text = chain.ToString();

		appearTween.ResetToBeginning();

		appearTween.PlayForward();

		transform.position = position;
	}

	void Hide()
	{
		disappearTween.ResetToBeginning();
		disappearTween.PlayForward();
	}
}
