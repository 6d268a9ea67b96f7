/*
 * Grid cell of HLGame: holds its column x, row y and occupying tile.
 */
using UnityEngine;

public class HLCell : MonoBehaviour
{
	public const float SIZE = 100f;
	
	public HLTile onCellTile;
	
	public int x;
	public int y;
}
