/*
 * Common properties GUIGroup reads from every element to sort, place, draw and report it.
 */
using UnityEngine;

public interface IGUIElement
{

	GUIElementAlignment alignment {
		get; set;
	}

	int depth {
		get; set;
	}

	SimplifiedRect rect{
		get; set;
	}
	
	Rect rectCustom{
		get; set;
	}

	Texture texture{
		get; set;
	}
	
	string name{
		get; set;
	}
	
	string text{
		get; set;
	}
	
	bool enabled{
		get; set;
	}
}
