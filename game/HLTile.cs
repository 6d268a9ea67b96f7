/*
 * Represents a board tile that sits on an HLCell. MoveTo keeps the cell's onCellTile and the
 * tile's onCell in step, reparents the tile, and animates from the old spot when it had a cell.
 * Other calls add a short wobble, rebuild the type icon as a child, or clear the tile with an
 * effect.
 */
using UnityEngine;

public class HLTile : MonoBehaviour 
{
	Transform thisTransform;

	public HLCell onCell;

	public TweenPosition positionTween;

	public GameObject effect;

	public GameObject timeIcon, bombIcon;

	public float maxRotate = 15;
	
	public float speed = 20;

	public float rotateSustain = 0.3f;

    public enum TileType
    {
        Normal,
        Freeze,
        Bomb
    }
    public TileType type;
	public void MoveTo(HLCell cell)
	{
		bool move = false;
		Vector3 from = new Vector3();
		// A tile placed for the first time has no cell, so it snaps into place without animation.
		if(onCell)
		{
			move = true;
			from = transform.position;
			// The old cell is released so it no longer points at this tile.
			onCell.onCellTile = null;
		}

		cell.onCellTile = this;
		onCell = cell;

		transform.parent = cell.transform;
		transform.localScale = new Vector3(1,1,1);
		transform.localPosition = new Vector3(0,0,0);

		if(move)
		{
			// After reparenting, both ends are converted through the tile's own transform.
			PlayMoveAnimation(from, transform.position);
		}
	}

	float rotateStart;

	public void RotateStart()
	{
		rotateStart = Time.time;

		// Shake runs every 0.02 s and stops itself once rotateSustain seconds have passed.
		InvokeRepeating("Shake",0,0.02f);
	}

	public new Transform transform 
	{
		get
		{
			if(!thisTransform) thisTransform = base.transform;
			return thisTransform;
		}
	}

	void Shake()
	{
		// The rotation follows a sine of time, so maxRotate 15 keeps it within ±15 degrees.
		transform.localRotation = Quaternion.Euler(0,0,Mathf.Sin (Time.time * speed) * maxRotate);

		if(rotateStart + rotateSustain < Time.time)
		{
			CancelInvoke();
			transform.localEulerAngles = new Vector3(0,0,0);
		}
	}
	
	public void RefreshIcons()
	{
		// Every child is destroyed before the icon for the current type is added, not just earlier
		// icons.
		foreach(Transform t in transform)
			Destroy(t.gameObject);

		switch(type)
		{
			case TileType.Bomb:
			{
				if(bombIcon)
				{
					GameObject icon = Instantiate(bombIcon) as GameObject;
					icon.transform.parent = transform;
					icon.transform.localScale = new Vector3(1,1,1);
					// Icons sit 25 units down and to the left of the tile's centre.
					icon.transform.localPosition = new Vector3(-25,-25,0);
				}
				
				break;
			}
				
			case TileType.Freeze:
			{
				if(timeIcon)
				{
					GameObject icon = Instantiate(timeIcon) as GameObject;
					icon.transform.parent = transform;
					icon.transform.localScale = new Vector3(1,1,1);
					icon.transform.localPosition = new Vector3(-25,-25,0);
				}
				
				break;
			}
			
			case TileType.Normal:
			{
				break;
			}
		}
	}

	public void PlayMoveAnimation(Vector3 absFrom, Vector3 absTo)
	{
		positionTween.from = transform.InverseTransformPoint(absFrom);
		positionTween.to = transform.InverseTransformPoint(absTo);
		positionTween.ResetToBeginning();
		positionTween.PlayForward();
	}

	public void Cleared()
	{
		// The tile's UI position is projected into the effect camera, and the effect spawns 15
		// units along that ray so it appears over the tile.
		Vector3 screenPoint = UICamera.mainCamera.WorldToScreenPoint(transform.position);
		Ray ray = HLGame.Instance.EffectCamera.ScreenPointToRay(screenPoint);

		Instantiate(effect, ray.origin + ray.direction * 15, new Quaternion());

		onCell.onCellTile = null;
		Destroy(gameObject);
	}
}
