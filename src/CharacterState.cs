/*
 * Names five movement states, from idle through running, plus jumping.
 */
using System;

[Serializable]
public enum CharacterState
{
	Idle = 0,
	Walking = 1,
	Trotting = 2,
	Running = 3,
	Jumping = 4
}
