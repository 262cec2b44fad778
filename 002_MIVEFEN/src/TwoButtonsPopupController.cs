/*
 * Holds the headline, body text, button labels and button objects of a two-button popup.
 */
using UnityEngine;

public class TwoButtonsPopupController : MonoBehaviour
{
	public TextMesh headline;

	public TextMesh text;

	public TextMesh left;

	public TextMesh right;

	public GameObject normalButton;

	public GameObject gpsButton;
}
