/// <summary>
/// Message names as string constants, each equal to its own field name, so senders and listeners
/// share one spelling.
/// </summary>
public class MessageDefine{
	public const string ShowFinishRateMessage = "ShowFinishRateMessage";
	public const string ShowFinishInviteMessage = "ShowFinishInviteMessage";
	public const string ShowTableMessage = "ShowTableMessage";

	public const string ShowDailyWinCrownAniMessage = "ShowDailyWinCrownAniMessage";
	public const string Show7DayWinCrownAniMessage = "Show7DayWinCrownAniMessage";
	public const string ShowDailyWinMedalAniMessage = "ShowDailyWinMedalAniMessage";

	public const string SelfAdIconRefresh = "SelfAdIconRefresh";
}
