/*
 * Groups five achievement identifier strings, one per hat colour, as compile-time constants so
 * callers can refer to them by name.
 */
using UnityEngine;

public static class GPGSIds {
	public const string achievement_cyan_hat = "YOUR_ACHIEVEMENT_ID_CYAN_HAT";
	public const string achievement_yellow_hat = "YOUR_ACHIEVEMENT_ID_YELLOW_HAT";
	public const string achievement_green_hat = "YOUR_ACHIEVEMENT_ID_GREEN_HAT";
	public const string achievement_red_hat = "YOUR_ACHIEVEMENT_ID_RED_HAT";
	public const string achievement_blue_hat = "YOUR_ACHIEVEMENT_ID_BLUE_HAT";
}
