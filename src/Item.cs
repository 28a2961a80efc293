/*
 * Marks a scene object with its item kind and counts both obstacle kinds as obstacles.
 */
using UnityEngine;

public class Item : MonoBehaviour {

	public TypeItem typeItem;

	public enum TypeItem { Coin, Bill, Obstacle, Obstacle_Barricade, Tunnel, Magnet, Multiply }

	public bool IsObstacle() {
		return typeItem == TypeItem.Obstacle || typeItem == TypeItem.Obstacle_Barricade;
	}
}
