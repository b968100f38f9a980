using UnityEngine;

/// <summary>
/// Shows one screen at a time. The game-over event brings up the restart screen.
/// </summary>
public class Canvasmanager : MonoBehaviour
{
	public Light mainLight;
	public float mainLightStrength;

	public Canvas start;
	public Canvas restart;
	public Canvas chests;
	public Canvas openedHero;
	public Canvas changeHero;
	public GameObject backToStartButton;
	public GameObject backToRestartButton;

	void Awake()
	{
		GameEventManager.GameOver += GameOver;
	}

	private void GameOver()
	{
		RestartOnly("gameOver");
	}

	public void OpenedHeroOnly()
	{
		ShowOnly(openedHero);
	}

	public void ChestOnlyFromOpenedHero()
	{
		ShowOnly(chests);
	}

	public void RestartOnly(string from)
	{
		ShowOnly(restart);
	}

	public void StartOnly()
	{
		ShowOnly(start);
	}

	/// <summary>
	/// The hero screen, whose back button leads to the start screen when fromStart is true, else
	/// to the restart screen.
	/// </summary>
	public void ChangeHeroOnlyFromStart(bool fromStart)
	{
		ShowOnly(changeHero);
		backToStartButton.SetActive(fromStart);
		backToRestartButton.SetActive(!fromStart);
	}

	public void ChangeHeroOnly(bool fromStart)
	{
		ChangeHeroOnlyFromStart(fromStart);
	}

	/// <summary>
	/// Shows the given screen and hides the others; null hides them all.
	/// </summary>
	public void ShowOnly(Canvas screen)
	{
		foreach (Canvas c in new Canvas[] { start, restart, chests, openedHero, changeHero })
			c.enabled = c == screen;
	}
}
