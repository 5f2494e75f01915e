/*
 * Holds shared UI text keys and defaults, and a lazily built map from known localization languages
 * to their values in the "language" row.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIConstantString
{
	public static string version = "1.10.014";
	
	public static string RATE_3_STAR_TIP 		= "Thanks for your rating.";
	public static string RATE_5_STAR_TIP 		= "Congratulation! Check new card back in option";
	public static string DAILY_SOLVED 			= "solved";
	public static string DAILY_UNSOLVED 		= "unsolved";
	public static string NOTIFICATION_UNFINISH	= "You are running an unfinished game.";
	public static string NOTIFICATION_DAILY_GAME = "New Daily Challenge is ready.";
	public static string STATS_RESET_TIP		= "Are you sure you want to reset statistics?";
	public static string GAME_NAME			    = "solitaire";
    public static string INVITE_TITLE           = "Invite Title";
    public static string INVITE_FRIENDS_MESSAGE = "Invite Friends to unlock new card back style?";
    /// <summary>
    /// Passed through Utils.GetLocalizationValue, so it serves as a localization key.
    /// </summary>
    public static string DAILY_CHALLENGE_NO_NET = "nonet";
    public static string QUIT_GAME              = "quit game";
    public static string APPLY_BACKDROP         = "apply backdrop";
    public static string[] INVITE_MESSAGE    
            = new string[]{"You friend sent a Windows 10 theme to you.","You friend just broke your record.come to challenge!"};
    public static string[] NOTIFICATION_BACK2GAME    
            = new string[] {"New Windows 10 theme.Check it out!!", "Free and no ads. Enjoy it please!!", "Landscape setting has come.have a try!!","Warning! someone challenge you!!" };

	static Dictionary<string, string> COUNTRY_LANGUAGE = new Dictionary<string, string>();
	public static string GetCountyLanguage(string country)
	{
		// The map is built on the first call. knownLanguages[i] is paired with the i-th entry of
		// the "language" row, so both arrays must be aligned.
		if (COUNTRY_LANGUAGE.Count == 0)
		{
			var keys = Localization.knownLanguages;
			string[] languages;
			Localization.dictionary.TryGetValue("language", out languages);
			for (int i = 0; i < keys.Length; i++)
			{
				COUNTRY_LANGUAGE.Add(keys[i], languages[i]);
			}
		}
		// The dictionary indexer throws KeyNotFoundException for a key that is not among the known
		// languages.
		return COUNTRY_LANGUAGE[country];

	}
}
