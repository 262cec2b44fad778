/*
 * Every frame, shows connectedGroup while at least one controller is connected and
 * disconnectedGroup otherwise, so exactly one is active.
 */
using MIVEFEN.ExtendedInput;
using UnityEngine;

public class ControllerDisconnectedPopup : MonoBehaviour
{
	public GameObject connectedGroup;
	public GameObject disconnectedGroup;

	private void Start()
	{
		this.Refresh();
	}

	private void Update()
	{
		this.Refresh();
	}

	private void Refresh()
	{
		bool flag = GameInput.ConnectedControllerCount > 0;
		this.connectedGroup.SetActive(flag);
		this.disconnectedGroup.SetActive(!flag);
	}
}
