/*
 * A flower pickup; collecting it deactivates its object.
 */
using UnityEngine;

public class Flower : MonoBehaviour
{
	public void CollectedByPlayer()
	{
		gameObject.SetActive(false);
	}
}
