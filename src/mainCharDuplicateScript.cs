using UnityEngine;

/// <summary>
/// Spins the hero's duplicate on the chest and hero screens while turned on.
/// </summary>
public class mainCharDuplicateScript : MonoBehaviour
{
	public void TurnOnRotation(bool on)
	{
		enabled = on;
	}

	void Update()
	{
		transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles + new Vector3(0f, 90f * Time.deltaTime, 0f));
	}
}
