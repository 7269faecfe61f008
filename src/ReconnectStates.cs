/*
 * Names three reconnect phases: idle, waiting and scanning.
 */
using System;

[Serializable]
public enum ReconnectStates
{
	Idle = 0,
	Waiting = 1,
	Scanning = 2
}
