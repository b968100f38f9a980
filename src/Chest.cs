using UnityEngine;

/// <summary>
/// A chest on the floor, or the showcase on the chest screen, which spins while set to.
/// </summary>
public class Chest : MonoBehaviour
{
	public void CollectedByPlayer()
	{
		gameObject.SetActive(false);
	}

	public void SetRotate(bool on)
	{
		enabled = on;
	}

	void Update()
	{
		transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles + new Vector3(0f, 90f * Time.deltaTime, 0f));
	}
}
