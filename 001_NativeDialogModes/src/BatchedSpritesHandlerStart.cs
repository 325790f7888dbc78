/*
 * Does the same work as the Awake variant, but in Start, after scene objects have run their Awake.
 */
using UnityEngine;

public class BatchedSpritesHandlerStart : MonoBehaviour {
	public TextAsset dialogueXMLFile;
	
	private void Start () {
		XMLParser parser = new XMLParser();
		XMLNode xmlResult = parser.Parse(dialogueXMLFile.text);
		XMLNodeList spritesList = xmlResult.GetNodeList("GameObjects>0>GameObject");
		
		for(int i=0; i < spritesList.Count; i++){
			new XMLSprite((XMLNode)spritesList[i]);
		}
	}
}
