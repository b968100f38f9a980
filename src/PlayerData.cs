/// <summary>
/// The saved progress: 1 for each owned hero by roster index, else 0, and the hero played last.
/// </summary>
public class PlayerData
{
	public int[] massivOfAvaliableHeroes1000;
	public int whoYouPlayedLastTime;
}
