/*
 * A message box carrying three HLDynamicFigure displays: score, max chain and max combo.
 */
using UnityEngine;

public class HLResultBox : HLMessageBox
{
	public HLDynamicFigure score;

	public HLDynamicFigure maxChain;

	public HLDynamicFigure maxCombo;
}
