using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the player data in a plain file under Application.persistentDataPath.
/// </summary>
public class GameControl : MonoBehaviour
{
	public PlayerData playerData;

	private string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, "playerInfo.dat"); }
	}

	public void Save()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllLines(FilePath, new string[] { playerData.whoYouPlayedLastTime.ToString(), string.Join(",", playerData.massivOfAvaliableHeroes1000) });
	}

	/// <summary>
	/// Without a file, only the starting hero is owned.
	/// </summary>
	public void Load()
	{
		playerData = new PlayerData();
		playerData.massivOfAvaliableHeroes1000 = new int[GameEventManager.heroesAndIndexes.Count];
		playerData.massivOfAvaliableHeroes1000[0] = 1;
		if (File.Exists(FilePath))
		{
			string[] lines = File.ReadAllLines(FilePath);
			playerData.whoYouPlayedLastTime = int.Parse(lines[0]);
			playerData.massivOfAvaliableHeroes1000 = System.Array.ConvertAll(lines[1].Split(','), int.Parse);
		}
	}
}
