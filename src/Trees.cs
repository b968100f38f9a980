using UnityEngine;

/// <summary>
/// A tree: the first hit leaves a damaged tree, the second fells it.
/// </summary>
public class Trees : MonoBehaviour
{
	public void HittedByPlayer()
	{
		if (gameObject.tag == "tree")
			gameObject.tag = "damaged_tree";
		else
			gameObject.SetActive(false);
	}
}
