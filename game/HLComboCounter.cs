/*
 * Counts clears made in quick succession, shows the count with a scale pop and drains a ring as
 * the time window runs out. HLGame calls NewAttack for each cleared chain and ResetComboLast as a
 * selection grows.
 */
using UnityEngine;

public class HLComboCounter : MonoBehaviour
{
	const float COMBO_DURATION = 2.5f;
	public UILabel numberLabel;
	public TweenScale scaleTween;
	
	float comboLast;
	
	public UISprite ring;
	
	public int CurrentCombo { get; private set; }
	
	public void NewAttack()
	{
		CurrentCombo++;
		numberLabel.text = CurrentCombo.ToString();
		
		comboLast = CurrentMaxLast;
		
		scaleTween.gameObject.SetActive(CurrentCombo > 1);
		if (CurrentCombo > 1)
		{
			// Start scale is 1.3^(combo+1), capped at 3: combo 2 starts at 2.197, and combo 4
			// would give 3.71, so it is clamped to 3.
			scaleTween.from = Mathf.Min(3f, Mathf.Pow(1.3f, CurrentCombo + 1)) * Vector3.one;
			scaleTween.ResetToBeginning();
			scaleTween.PlayForward();
		}
	}
	
	float CurrentMaxLast
	{
		get
		{
			// Window is 2.5 s at combo 1 and shrinks toward 1 s: combo 11 gives 1 + 1.5 × 0.94^10
			// ≈ 1.81 s.
			return Mathf.Lerp(1f, COMBO_DURATION, Mathf.Pow(0.94f, CurrentCombo - 1));
		}
	}
	
	public void ClearCombo()
	{
		comboLast = 0f;
		CurrentCombo = 0;
		scaleTween.gameObject.SetActive(false);
	}
	
	public void ResetComboLast()
	{
		comboLast = CurrentMaxLast;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (comboLast > 0f)
		{
			comboLast -= HLGame.Instance.ComboDeltaTime;
			ring.fillAmount = (comboLast / CurrentMaxLast);
			
			if (comboLast <= 0f)
			{
				CurrentCombo = 0;
				scaleTween.gameObject.SetActive(false);
			}
		}
	}
	
	void RefreshUI()
	{
		
	}
}
