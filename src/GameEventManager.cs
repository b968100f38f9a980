using System.Collections.Generic;

/// <summary>
/// Counters shared by the game's scripts, the hero roster and the game-over event.
/// </summary>
public static class GameEventManager
{
	public delegate void GameEvent();
	public static event GameEvent GameOver;

	public static int numberOfTimePlayed;
	public static int counterOfFlaskPickedUp;
	public static int amountOfPickedFlasksInGame;
	public static int numberOfNewHeroesOpenedThisGame;
	public static int AmountsOfChests;
	public static int TotalStars;
	public static bool thisUserWasOfferedToRate;
	public static bool wasPickedUpChestOnSide;

	/// <summary>
	/// Hero name -> index into PlayerData.massivOfAvaliableHeroes1000, in the scene's order: the
	/// starting hero, two found in chests, one bought, three unlocked by pickups.
	/// </summary>
	public static readonly Dictionary<string, int> heroesAndIndexes = new Dictionary<string, int>
	{
		{"lumberjack", 0}, {"farmer", 1}, {"robot", 2}, {"captain", 3}, {"evil_alien", 4}, {"dark_knight", 5}, {"car", 6}
	};

	public static void TriggerGameOver()
	{
		if (GameOver != null)
			GameOver();
	}
}
