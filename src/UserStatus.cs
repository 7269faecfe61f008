/// <summary>
/// Advanced mode shows the port and config byte entries and the QuickLoader; off unless the start turns it on.
/// </summary>
public class UserStatus {
	public static bool isAdvancedModeEnabled = false;
}
