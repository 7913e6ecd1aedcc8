/*
 * Value-type grid coordinate, compared by x and y, printed as "(x, y)".
 */
using UnityEngine;

public struct TilePoint {
	public int x, y; //0 ~ 5
	
	public TilePoint(int px, int py){
		x = px;
		y = py;
	}
	
	public override string ToString(){
		return "(" + x + ", " + y + ")";
	}
}
