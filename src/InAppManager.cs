using Store;
using UnityEngine;

/// <summary>
/// Buys heroes through the app store.
/// </summary>
public class InAppManager : MonoBehaviour
{
	public GameControl gameControl;

	/// <summary>
	/// A paid hero is unlocked and saved; unpaid changes nothing.
	/// </summary>
	public void Buy_product_Hero(string heroName)
	{
		if (InAppStore.Purchase(heroName))
		{
			gameControl.playerData.massivOfAvaliableHeroes1000[GameEventManager.heroesAndIndexes[heroName]] = 1;
			gameControl.Save();
		}
	}
}
