/*
 * Animates a mesh by rewriting its UVs to windows of a sprite sheet described in XML. Awake parses
 * the AnimationClip nodes into a name-keyed table, caches the mesh's original UVs and shows frame
 * 0 of a starting clip. Start plays that clip if isPlaying is set. Play, PlayQueued and PingPong
 * add animation structs to a list, and Update advances only the head, dropping it once it reports
 * hasEnded. Play and Stop empty the list, with isReseting raised so Update skips meanwhile.
 */
using UnityEngine;
using System.Collections;

public class AnimationXMLComponentEnhanced : MonoBehaviour {
	
	public bool isPlaying;
	public int ciclosPorFrame;
	public string defaultAnimation = "default";
	public TextAsset animationsXMLFile;
	
	private GameObject _gameObject;
	private Mesh mesh;
	private bool isReseting;
	private bool notAnimationsFound;
	private bool defaultExists;
	private string firstAnimationName;
	private Vector2[] originalMeshUVs;

	private Hashtable animationClips = new Hashtable();
	/// <summary>
	/// Entries are structs boxed into the list. Calls made through an IXMLAnimation cast act on
	/// that box, so counters advance in place; casting to the struct type would change only a copy.
	/// </summary>
	private ArrayList queuedAnimations = new ArrayList();
	
	private void Awake(){
		_gameObject = gameObject;
		
		XMLParser parser = new XMLParser();
		XMLNode xmlResult = parser.Parse(animationsXMLFile.text);
		XMLNodeList animationList = xmlResult.GetNodeList("Animation>0>AnimationClip");
		
		int count = animationList.Count;
		// With no clips it returns before the mesh and originalMeshUVs are cached, so both stay
		// null.
		if(count < 1){
			notAnimationsFound = true;
			return;
		}
		
		for(int i=0; i<count; i++){
			XMLNodeList nameValue = ((XMLNode)animationList[i]).GetNodeList("name");
			string animName = ((XMLNode)nameValue[0]).GetValue("_text");
			
			if(i == 0){
				firstAnimationName = animName;
			}
			
			if(animName == "default"){
				defaultExists = true;
			}
			
			animationClips[animName] = new XMLAnimationClip((XMLNode)animationList[i]);
		}
		
		// Get the attached mesh
		mesh = gameObject.GetComponent<MeshFilter>().mesh;
		// Every frame is computed from these untouched UVs, so successive frames do not compound.
		originalMeshUVs = mesh.uv;

		if(notAnimationsFound) {
			return;
		}
		
		// The BacteriaController's animacionEstablecida is used when one is attached, otherwise
		// "Cartucho_Animado". The four scenes below override either with "default".
		defaultAnimation = 
			GetComponent<BacteriaController>() == null ? "Cartucho_Animado" : GetComponent<BacteriaController>().animacionEstablecida;

		if(Application.loadedLevelName == "Aritmetica" || 
		   Application.loadedLevelName == "Lenguaje" || 
		   Application.loadedLevelName == "Memoria" || 
		   Application.loadedLevelName == "Visual") {
			defaultAnimation = "default";
		}
		
		// If the choice is "default" but no clip has that name, frame 0 of the first parsed clip
		// is shown instead.
		if(defaultAnimation != "default") {
			ShowFrame(defaultAnimation, 0);
			
		}	else if(defaultAnimation == "default" && defaultExists) {
			ShowFrame("default", 0);
			
		}	else {
			ShowFrame(firstAnimationName, 0);
		}
	}

	private void Start() {
		if(isPlaying) {
			Play(defaultAnimation, ciclosPorFrame);
		}
	}

	public Mesh p_mesh {
		get { return mesh; }
		set { mesh = value; }
	}
	
	public GameObject go {
		get { return _gameObject; }
	}
	
	public void ShowFrame(string animationName, int frame){
		if(queuedAnimations.Count > 0){
			for(int i=0; i<queuedAnimations.Count; i++){
				if(((IXMLAnimation)queuedAnimations[i]).isPlaying){
					return;
				}
			}
		}
		
		// Unboxing a name that is not in the Hashtable throws NullReferenceException.
		XMLAnimationClip animationClip = ((XMLAnimationClip)animationClips[animationName]);
		
		// Valid frames are 0 to frameCount - 1; a higher frame is ignored silently.
		if(frame + 1 > animationClip.frameCount){
			return;
		}
		
		float width = animationClip.width;
		float height = animationClip.height;
		float resolution = animationClip.resolution;
		
		float x = animationClip.frames[frame].x;
		float y = animationClip.frames[frame].y;
		
		Vector2[] newUVs = new Vector2[originalMeshUVs.Length];
		for(int i=0; i<originalMeshUVs.Length; i++){
			// u runs from (x + width)/resolution at u=0 down to x/resolution at u=1, mirroring
			// horizontally. v becomes -(y + v*height)/resolution. Example: resolution 512, x 64,
			// width 32 gives 0.1875 and 0.125.
			newUVs[i] = new Vector2(originalMeshUVs[i].x * -1 * width / resolution + (x + width)/resolution,
									originalMeshUVs[i].y * -1 * height / resolution + (-1 * y / resolution));
		}
		
		mesh.uv = newUVs;
	}
	
	/// <summary>
	/// Only the head is told to Stop before the list is cleared, then the looping clip becomes the
	/// sole entry.
	/// </summary>
	public void Play(string animationName, int cyclesPerFrame){
		if(queuedAnimations.Count > 0){
			isReseting = true;
			((IXMLAnimation)queuedAnimations[0]).Stop();
			isReseting = false;

			while(queuedAnimations.Count > 0){
				queuedAnimations.RemoveAt(0);
			}
		}

		XMLAnimationRegular newAnim = new XMLAnimationRegular((XMLAnimationClip)animationClips[animationName], mesh, originalMeshUVs, cyclesPerFrame);
		queuedAnimations.Add (newAnim);
	}
	
	/// <summary>
	/// Runs only after every entry ahead reports hasEnded, which the Regular and PingPong Play
	/// methods never set.
	/// </summary>
	public void PlayQueued(string animationName, int cyclesPerFrame = 10){
		XMLAnimationQueued newAnim = new XMLAnimationQueued((XMLAnimationClip)animationClips[animationName], mesh, originalMeshUVs, cyclesPerFrame);
		queuedAnimations.Add (newAnim);
	}
	
	public void PingPong(string animationName, int cyclesPerFrame = 10){
		XMLAnimationPingPong newAnim = new XMLAnimationPingPong((XMLAnimationClip)animationClips[animationName], mesh, originalMeshUVs, cyclesPerFrame);
		queuedAnimations.Add (newAnim);
	}
	
	/// <summary>
	/// Animations already queued keep the UV array they were created with.
	/// </summary>
	public void SetUVs(Mesh newMesh){
		originalMeshUVs = newMesh.uv;
	}
	
	public void Stop(){
		if(queuedAnimations.Count < 1){
			return;
		}
		
		isReseting = true;
		((IXMLAnimation)queuedAnimations[0]).Stop();
		isReseting = false;
		
		while(queuedAnimations.Count > 0){
			queuedAnimations.RemoveAt(0);
		}
	  
		isPlaying = false;
	}
	
	public void Update (){
		if(isReseting || queuedAnimations.Count < 1){
			return;
		}
		
		if(((IXMLAnimation)queuedAnimations[0]).isPlaying){
			isPlaying = true;
			((IXMLAnimation)queuedAnimations[0]).Play();
		}
		
		// Removal happens in the same call that saw hasEnded, so the next entry starts on the
		// following Update.
		if(((IXMLAnimation)queuedAnimations[0]).hasEnded){
			((IXMLAnimation)queuedAnimations[0]).Destroy();
			queuedAnimations.RemoveAt(0);
			isPlaying = false;
		}
	}
}
