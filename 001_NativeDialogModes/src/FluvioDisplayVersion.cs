/*
 * Shows the Fluvio version in the required GUIText component when the object wakes.
 */
using UnityEngine;

[RequireComponent(typeof(GUIText))]
[AddComponentMenu("Fluvio Example Project/Version Display")]
public class FluvioDisplayVersion : MonoBehaviour
{
	private void Awake()
	{
		this.guiText.text = "Fluvio v. " + BrireTix.Fluvio.VersionInfo.version;
	}
}
