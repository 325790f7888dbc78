/*
 * Turns this object's renderer on or off through two private methods.
 */
using UnityEngine;

public class ShowHide : MonoBehaviour
{
	private void Show()
	{
		renderer.enabled=true;
	}
	
	private void Hide()
	{
		renderer.enabled=false;
	}
}
