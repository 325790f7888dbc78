using UnityEngine;

/// <summary>
/// The scene registry: every scene the example can load, and the project's named layers.
/// </summary>
public static class Scenes {
	public const int GUI = 8;
	public const int ZOOM = 10;

	public static void RegisterAll() {
		Engine.DefineLayer(GUI, "GUI");
		Engine.DefineLayer(ZOOM, "Zoom");
		LevelScenes.Register();
		MiniGameScenes.Register();
		LibraryScenes.Register();
	}
}
