/*
 * Declares two dialog modes inside the NativeDialogModes namespace.
 */
using UnityEngine;

namespace NativeDialogModes
{
	public enum eModes
	{
		WEBVIEW_DIALOG_MODE,
		FAST_APP_SWITCH_SHARE_DIALOG,
	}

}
