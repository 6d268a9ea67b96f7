/*
 * Shows a target label and a clear mark that clear toggles.
 */
using UnityEngine;

public class HLLevelIndicator : MonoBehaviour
{
	public UILabel content;

	public GameObject clearMark;

	public bool clear
	{
		get { return clearMark.activeSelf; }
		set { clearMark.SetActive(value); }
	}
}
