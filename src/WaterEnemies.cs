using UnityEngine;

/// <summary>
/// A log drifting along a river lane. Its width picks the seats the hero lands on.
/// </summary>
public class WaterEnemies : MonoBehaviour
{
	/// <summary>
	/// No log is faster; the hero's search for a log relies on it.
	/// </summary>
	public static float maximumSpeedOfWaterEnemy = 2f;

	public Vector3 speed;
	public int width;

	void Update()
	{
		transform.position += speed * Time.deltaTime * MainCharacter.deltaTimeCoeff;
	}
}
