/*
 * Holds a garage car's renderer, tear objects and special flag.
 */
using UnityEngine;

public class GarageCar : MonoBehaviour
{
	public Renderer carRenderer;
	public GameObject[] tears;
	public bool special;
}
