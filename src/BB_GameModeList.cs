/// <summary>
/// The game modes BB_MainMenu sets: 0 the campaign, 1 survival.
/// </summary>
public class BB_GameModeList {
	public const int Campaign = 0;
	public const int Survival = 1;
}
