using UnityEngine;

/// <summary>
/// A car crossing its lane; the hero's predictions take its speed times the time scale.
/// </summary>
public class Cars : MonoBehaviour
{
	public Vector3 speed;
	public TypeOfCar type;

	void Update()
	{
		transform.position += speed * Time.deltaTime * MainCharacter.deltaTimeCoeff;
	}
}
