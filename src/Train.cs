/*
 * Moves each frame by speed times deltaTime and MainCharacter.deltaTimeCoeff.
 */
using UnityEngine;

public class Train : MonoBehaviour
{
	public Vector3 speed;

	void Update()
	{
		transform.position += speed * Time.deltaTime * MainCharacter.deltaTimeCoeff;
	}
}
