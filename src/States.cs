/*
 * Names four connection states, from disconnected through connected and reconnecting.
 */
using System;

[Serializable]
public enum States
{
	Disconnected = 0,
	Scanning = 1,
	Connected = 2,
	Reconnecting = 3
}
