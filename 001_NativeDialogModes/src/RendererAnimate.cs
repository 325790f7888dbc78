/*
 * Waits two seconds, then plays this object's default legacy animation.
 */
using System.Collections;
using UnityEngine;

public class RendererAnimate : MonoBehaviour 
{
	private IEnumerator Start () 
	{
		yield return new WaitForSeconds(2.0f);
		animation.Play();
	}
	
	private void Update ()
	{
	}

}
