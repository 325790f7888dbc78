/*
 * Enums for background choice, element kind, alignment and controller fade state.
 */
using UnityEngine;

public enum BackgroundType { REGULAR_BACKGROUND, FADED_BACKGROUND, NONE }
public enum GUIElementType { TEXTURE, TEXT }
public enum GUIElementAlignment { TOP_LEFT }
public enum ControllerState { IDLE, FADING }
