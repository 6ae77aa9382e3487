/*
 * Three-way direction, None, Left or Right, numbered 0 to 2 by default.
 */
using UnityEngine;

public enum Dir
{
	None,
	Left,
	Right
}
