/*
 * Round phases and two sides, where WAITING and LEFT are the zero defaults.
 */
using UnityEngine;

public enum GameState
{
	WAITING,
	PASSING,
	TRANSITING,
	SHOOTING,
	COMPLETING,
	OVER,
}

public enum Side
{
	LEFT,
	RIGHT
}
