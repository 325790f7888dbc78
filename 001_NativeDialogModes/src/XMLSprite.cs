/*
 * Serves two roles: as a bare x,y pair for clip frames, and through its node constructors, which
 * rewrite a GameObject's mesh UVs to a window of a texture. Those constructors read x, y, width,
 * height and resolution from the node, pick either a direct or a mirrored mapping, and assign the
 * result back to the mesh. If the target or its mesh is missing they return early, with x and y
 * left at zero.
 */
using UnityEngine;

public struct XMLSprite : IXMLSprite {
	private float _x;
	private float _y;

	/// <summary>
	/// Chaining to this() zero-fills both fields, which lets the struct constructor return early
	/// before assigning them.
	/// </summary>
	public XMLSprite(XMLNode nodeGameObject, bool invert = false) : this(){
		XMLNodeList nameNodeList = nodeGameObject.GetNodeList("name");
		string name = ((XMLNode)nameNodeList[0]).GetValue("_text");
		// GameObject.Find matches only active objects, so an inactive target is skipped as if
		// absent.
		GameObject attachedGameObject = GameObject.Find(name);
		
		if(!attachedGameObject){
			return;
		}
		
		XMLNodeList xNodeList = nodeGameObject.GetNodeList("x");
		_x = float.Parse(((XMLNode)xNodeList[0]).GetValue("_text"));
		
		XMLNodeList yNodeList = nodeGameObject.GetNodeList("y");
		_y = float.Parse(((XMLNode)yNodeList[0]).GetValue("_text"));
		
		XMLNodeList widthNodeList = nodeGameObject.GetNodeList("width");
		float width = float.Parse(((XMLNode)widthNodeList[0]).GetValue("_text"));
		
		XMLNodeList heightNodeList = nodeGameObject.GetNodeList("height");
		float height = float.Parse(((XMLNode)heightNodeList[0]).GetValue("_text"));
		
		XMLNodeList resolutionNodeList = nodeGameObject.GetNodeList("resolution");
		// resolution must be integer text for Convert.ToInt32, but the division stays floating
		// point because width is a float.
		int resolution = System.Convert.ToInt32(((XMLNode)resolutionNodeList[0]).GetValue("_text"));
		
		Mesh mesh = attachedGameObject.GetComponent<MeshFilter>() ? attachedGameObject.GetComponent<MeshFilter>().mesh : null;
		
		// Check to see if the gameObject has a mesh to manipulate
		if(!mesh){
			return;
		}
			

		// Starts from whatever UVs the mesh has now, so applying a sprite twice to the same mesh
		// maps already mapped coordinates.
		Vector2[] newUVs = mesh.uv;
		
		// Example with resolution 256, x 0, y 0, width 64, height 32: invert maps u 0..1 to
		// 0..0.25 and v to 0..0.125. The other branch maps u to 0.25..0 and v to 0..-0.125.
		if(invert){
			for(int i=0; i<newUVs.Length; i++){
				newUVs[i] = new Vector2(newUVs[i].x * width / resolution + (_x)/resolution,
					  					newUVs[i].y * height / resolution + (_y / resolution));
			}
			
		}else{
			for(int i=0; i<newUVs.Length; i++){
				newUVs[i] = new Vector2(newUVs[i].x * -1 * width / resolution + (_x + width)/resolution,
					  					newUVs[i].y * -1 * height / resolution + (-1 * _y / resolution));
			}
		}

		// The edited array reaches the mesh only through this assignment.
		mesh.uv = newUVs;		
		
		return;
	}

	/// <summary>
	/// Same mapping as the name-based constructor, but the target is passed in, so the node's name
	/// is not read and no scene search is made.
	/// </summary>
	public XMLSprite(XMLNode nodeGameObject, GameObject gameObject, bool invert = false) : this(){
		// Check to see if the gameObject is attached
		if(!gameObject){
			return;
		}
		
		XMLNodeList xNodeList = nodeGameObject.GetNodeList("x");
		_x = float.Parse(((XMLNode)xNodeList[0]).GetValue("_text"));
		
		XMLNodeList yNodeList = nodeGameObject.GetNodeList("y");
		_y = float.Parse(((XMLNode)yNodeList[0]).GetValue("_text"));
		
		XMLNodeList widthNodeList = nodeGameObject.GetNodeList("width");
		float width = float.Parse(((XMLNode)widthNodeList[0]).GetValue("_text"));
		
		XMLNodeList heightNodeList = nodeGameObject.GetNodeList("height");
		float height = float.Parse(((XMLNode)heightNodeList[0]).GetValue("_text"));
		
		XMLNodeList resolutionNodeList = nodeGameObject.GetNodeList("resolution");
		int resolution = System.Convert.ToInt32(((XMLNode)resolutionNodeList[0]).GetValue("_text"));
		
		Mesh mesh = gameObject.GetComponent<MeshFilter>() ? gameObject.GetComponent<MeshFilter>().mesh : null;

		// Check to see if the gameObject has a mesh to manipulate
		if(!mesh){
			return;
		}
		
		Vector2[] newUVs = mesh.uv;
		
		if(invert){
			for(int i=0; i<newUVs.Length; i++){
				newUVs[i] = new Vector2(newUVs[i].x * width / resolution + (_x)/resolution,
					  					newUVs[i].y * height / resolution + (_y / resolution));
			}
			
		}else{
			for(int i=0; i<newUVs.Length; i++){
				newUVs[i] = new Vector2(newUVs[i].x * -1 * width / resolution + (_x + width)/resolution,
					  					newUVs[i].y * -1 * height / resolution + (-1 * _y / resolution));
			}
		}
		
		mesh.uv = newUVs;		
		
		return;
	}
	
	/// <summary>
	/// Stores only the pair and touches no mesh; XMLAnimationClip uses it for its frames.
	/// </summary>
	public XMLSprite(float x, float y){
		_x = x;
		_y = y;
	}
	
	public float x {
		get{ return _x; }
		set{ _x = value; }
	}
	
	public float y {
		get{ return _y; }
		set{ _y = value; }
	}
}
