/*
 * Names nine anchor positions: center, four edges and four corners, numbered 0 to 8.
 */
using UnityEngine;

public enum AnchorPos
{
	center = 0,
	top = 1,
	bottom = 2,
	left = 3,
	right = 4,
	topleft = 5,
	topright = 6,
	bottomleft = 7,
	bottomright = 8,
}
