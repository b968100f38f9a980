/*
 * A pickup that hides itself, by deactivating its object, when collected.
 */
using UnityEngine;

public class Flask : MonoBehaviour
{
	public void CollectedByPlayer()
	{
		gameObject.SetActive(false);
	}
}
