/*
 * Holds an original and a revised sprite with a list of positions.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameScene : MonoBehaviour
{
	public Sprite originalImage;
	public Sprite revisedlImage;
	public List<Vector3> axisList = new List<Vector3>();
}
