/*
 * Serializable enums with fixed integer values for movement, menu requests, levels, meter type and
 * tutorial progress.
 */
using UnityEngine;

// C# version of the BaseAttributes.js//


[System.Serializable]
public enum MovementState {
	idle = 0,
	walking = 1,
	running = 2,
	in_air = 3,
}

[System.Serializable]
public enum MenuState {
	idle = 0,
	request_connect_server = 1,
	request_start_server = 2,
	request_main_menu = 3,
	request_player_config = 4,
	waiting = 5,
}

[System.Serializable]
public enum Levels {
	/// <summary>
	/// Values begin at 4, so casting a Levels member to int never gives 0 through 3.
	/// </summary>
	Tutorial = 4,
	TheTrainingGrounds = 5,
	ArenaPark = 6,
	ExitSplash = 7,
}

[System.Serializable]
public enum MeterType {
	Attention = 0,
	Meditation = 1,
}

[System.Serializable]
public enum TutorialState {
	Introduction = 0,
	Content = 1,
	SummaryVerification = 2,
	Success = 3,
	Failure = 4,
	NextStage = 5,
	MainMenu = 6,
}
