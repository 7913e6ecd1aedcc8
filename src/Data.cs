/*
 * Sets the 6 by 6 board size and the tile kinds, with Empty as 0.
 */
using UnityEngine;

public class Data {
	public const int tileWidth = 6;
	public const int tileHeight = 6;
	
	public enum TileTypes { Empty, Red, Violet, Green, Blue, Purple, Gold, Length }
}
