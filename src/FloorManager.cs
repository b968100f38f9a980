using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the floor's shared values and the run's labels, loads and saves the progress, and starts
/// a run from any screen.
/// </summary>
public class FloorManager : MonoBehaviour
{
	public static int widthStatic = 20;
	/// <summary>
	/// A parking spot out of the camera's view.
	/// </summary>
	public static Vector3 sklad = new Vector3(0f, -100f, 0f);
	public static bool FlaskExist;

	public GameControl gameControl;
	public MainCharacter mainCharacter;
	public Cameraa mainCamera;
	public Canvasmanager canvasManager;
	public Text score;
	public Text starsTotal;
	public Text amountOfChests;
	public Chest chestForShow;
	public Animator chestForShowAnimator;

	void Awake()
	{
		GameEventManager.GameOver += GameOver;
	}

	/// <summary>
	/// The run's stars and chests are kept when it ends.
	/// </summary>
	private void GameOver()
	{
		amountOfChests.text = "x" + GameEventManager.AmountsOfChests.ToString();
		SaveDataToFile();
	}

	public void LoadDataFromFile()
	{
		gameControl.Load();
		GameEventManager.TotalStars = PlayerPrefs.GetInt("stars", 0);
		GameEventManager.AmountsOfChests = PlayerPrefs.GetInt("chests", 0);
		RefreshScoreText();
		amountOfChests.text = "x" + GameEventManager.AmountsOfChests.ToString();
	}

	public void SaveDataToFile()
	{
		PlayerPrefs.SetInt("stars", GameEventManager.TotalStars);
		PlayerPrefs.SetInt("chests", GameEventManager.AmountsOfChests);
		gameControl.Save();
	}

	public void RefreshScore()
	{
		score.text = MainCharacter.distanceTravelled.ToString();
	}

	public void RefreshScoreText()
	{
		starsTotal.text = GameEventManager.TotalStars.ToString();
	}

	public void DeleteSelectedObject(GameObject[] objects)
	{
		foreach (GameObject o in objects)
			o.SetActive(false);
	}

	/// <summary>
	/// Starts a run from the screen named by from: the menus hide, and the hero and the camera,
	/// which stay off until here, are reset and run.
	/// </summary>
	public void NewGameHosted(string from)
	{
		canvasManager.ShowOnly(null);
		mainCharacter.GameStart();
		RefreshScore();
		mainCharacter.enabled = true;
		mainCamera.enabled = true;
	}
}
