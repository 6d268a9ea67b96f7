/*
 * An HLDynamicFigure whose target is set and read as targetScore.
 */
using UnityEngine;

public class HLScoreBoard : HLDynamicFigure
{
	public float targetScore
	{
		get { return targetNumber; }
		set { targetNumber = value; }
	}
}
