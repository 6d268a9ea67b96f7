/*
 * Draws a tick mark that can show an animated line to another tick. ConnectTo points and stretches
 * this tick's line toward the target and records the link on the target. DestroyTick shrinks this
 * tick's line and the line coming into it before removing the object.
 */
using UnityEngine;

public class HLTickAndLine : MonoBehaviour 
{
	public UITweener tickTween;

	public TweenScale lineTween;

	HLTickAndLine connectedFrom;

	bool connected;

	public void ConnectTo(HLTickAndLine to)
	{
		to.connectedFrom = this;

		connected = true;

		float dx = to.transform.position.x - transform.position.x;

		float dy = to.transform.position.y - transform.position.y;

		float angle = Mathf.Atan2(dy, dx) * Mathf.Rad2Deg;

		// Angles that round to an odd multiple of 45 degrees are diagonals, so the line is
		// stretched by about √2. For example, 44° rounds to 1 (diagonal) and 90° rounds to 2.
		float scaleConstant = Mathf.Abs(Mathf.Round(angle / 45) % 2) == 1 ? 1.4142f : 1;

		lineTween.to = new Vector3(scaleConstant,1,1);

		lineTween.transform.eulerAngles = new Vector3(0,0,angle);

		lineTween.gameObject.SetActive(true);

		lineTween.ResetToBeginning();

		lineTween.PlayForward();
	}

	public void DestroyTick()
	{
		tickTween.PlayReverse();

		if(connected)
			lineTween.PlayReverse();

		if(connectedFrom)
			connectedFrom.Disconnect();
		// The delay gives the reverse tweens time to play.
		Destroy(gameObject, 0.3f);
	}

	public void Disconnect()
	{
		lineTween.PlayReverse();
	}
}
