/*
 * In Awake, builds an XMLSprite for each GameObject node in the XML, letting its constructor
 * rewrite that object's mesh UVs.
 */
using UnityEngine;

public class BatchedSpritesHandlerAwake : MonoBehaviour {
	public TextAsset dialogueXMLFile;

	private void Awake () {
		XMLParser parser = new XMLParser();
		XMLNode xmlResult = parser.Parse(dialogueXMLFile.text);
		XMLNodeList spritesList = xmlResult.GetNodeList("GameObjects>0>GameObject");

		for(int i=0; i < spritesList.Count; i++){
			new XMLSprite((XMLNode)spritesList[i]);
		}
	}
}
