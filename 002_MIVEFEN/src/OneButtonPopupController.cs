/*
 * Holds the headline, body and button text meshes of a one-button popup.
 */
using UnityEngine;

public class OneButtonPopupController : MonoBehaviour
{
	public TextMesh text;
	public TextMesh button;
	public TextMesh headline;
}
