using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/**
 * @class DisplayInputsManager
 * @brief Use this class to easily add a Singleton that will detect input (Mouse and Touch) events on
 * 		  specific gameobjects. Note that all behaviours that need these events will get notified. 
 * 		  Moreover, it works with any resolution by just converting touch position from pixels to positions
 * 		  in world space.
 */ 
 
 public class DisplayInputsManager : MonoBehaviour {
	
	/**
	 * 	@enum InputType
	 * 	@brief Use this enum to define the input type
	 */ 
	public enum InputType { TOUCH, MOUSE, };
	
	/**
	 * 	@property inputType - Use this variable to specify which input type you desire to monitor
	 */ 
	public InputType inputType = InputType.TOUCH;
	
	/// <summary>
	/// Used both as the raycast length and as the length of the debug ray, so both always show the
	/// same reach.
	/// </summary>
	private const float MAX_RAY_DISTANCE = 5000.0F;
	private const string ON_INPUT_ENTER = "OnInputEnter";
	private const string ON_INPUT_EXIT  = "OnInputExit";
	private const string ON_INPUT_DOWN  = "OnInputDown";
	private const string ON_INPUT_UP    = "OnInputUp";
	private const string ON_INPUT_OVER  = "OnInputOver";
	/// <summary>
	/// In the Start registry this is only the starting capacity, and the lists still grow past it.
	/// In GetColliderBehavioursForTouch it is the fixed array length, so unused slots stay null.
	/// </summary>
	private const int MAX_BEHAVIOURS_PER_COLLIDER = 10;
	
	/// Note that all the scenes objects are searched during the singleton's Start()
	private Dictionary<Collider, ArrayList> OnInputDownBehaviours  = new Dictionary<Collider, ArrayList>();
	/// <summary>
	/// Each map goes from a collider to the behaviours on its GameObject that declare the matching
	/// public method. A collider with no such behaviour has no key, so callers check ContainsKey
	/// first.
	/// </summary>
	private Dictionary<Collider, ArrayList> OnInputUpBehaviours    = new Dictionary<Collider, ArrayList>();
	private Dictionary<Collider, ArrayList> OnInputEnterBehaviours = new Dictionary<Collider, ArrayList>();
	private Dictionary<Collider, ArrayList> OnInputExitBehaviours  = new Dictionary<Collider, ArrayList>();
	private Dictionary<Collider, ArrayList> OnInputOverBehaviours  = new Dictionary<Collider, ArrayList>();
	
	private Hashtable onTouchBeganColliders = new Hashtable();
	private Hashtable cachedTouchColliders = new Hashtable();
	/// <summary>
	/// Keyed by finger id. This holds the collider seen on the finger's previous Moved or
	/// Stationary frame, and enter, exit, over and up are decided against it.
	/// </summary>
	private Hashtable lastTouchColliders = new Hashtable();
	
	private Camera mainCamera;
	private int i, j, k;
	/// <summary>
	/// This holds a bit mask for Physics.Raycast, not a layer index. For layer 5 it would be 1
	/// &lt;&lt; 5 = 32.
	/// </summary>
	private int guiLayer;
	
	private Vector3 mousePosition;
	private Collider onMouseDownCollider, onMouseUpCollider, cachedMouseCollider, lastMouseCollider,
			onTouchEndedCollider, refToCachedTouchCollider, refToLastTouchCollider,
			tempCollider1, tempCollider2;
	
	private static DisplayInputsManager m_instance = null;

	/// <summary>
	/// Lazily creates a new GameObject carrying this component when no instance has been set yet.
	/// </summary>
	public static DisplayInputsManager instance{
		get {
			if( m_instance == null ) {
				m_instance = new GameObject("InputsManager_SINGLETON").AddComponent<DisplayInputsManager>();
			}
			return m_instance;
		}
	}
	
	void OnApplicationQuit() {
		m_instance = null;
	}
	
	void Awake(){
		// The first instance to wake keeps the static reference, and later instances do not
		// replace it.
		if (m_instance == null ) m_instance = this;
		mainCamera = Camera.main;
		guiLayer = 1 << LayerMask.NameToLayer("GUI");
	}
	
	void Start(){
		// NotifyAboutGUILayer returns true when nothing is on the layer. This only logs, and setup
		// continues.
		if( NotifyAboutGUILayer( LayerMask.NameToLayer("GUI") ) )
			Debug.LogException( new Exception("You are trying to use the Inputs Manager, but no object under the 'GUI' layer was found.") );
		
		//Find all objects in the scene that have colliders in order to store the ones that have behaviours that want our events
		Collider[] objectsWithCollider = FindObjectsOfType( typeof(Collider) ) as Collider[];
		 // The registry is built only here, so colliders or behaviours added after Start never
		 // receive events.
		 foreach( Collider oWc in objectsWithCollider ){
			MonoBehaviour[] colliderBehaviours = oWc.gameObject.GetComponents<MonoBehaviour>();
			foreach( MonoBehaviour b in colliderBehaviours ){
				// GetMethods returns only public methods, so handlers must be public to be found.
				MethodInfo[] methodInfos = b.GetType().GetMethods();
				foreach( MethodInfo methodInfo in methodInfos ){
					ArrayList behaviours = null;
					switch( methodInfo.Name ){
						case ON_INPUT_DOWN:
							// The first matching behaviour creates the list for this collider, and
							// later ones on the same collider append to it.
							if( OnInputDownBehaviours.Count == 0 || !OnInputDownBehaviours.ContainsKey( oWc ) ){
								behaviours = new ArrayList( MAX_BEHAVIOURS_PER_COLLIDER );
								behaviours.Add( b );
								OnInputDownBehaviours.Add( oWc, behaviours );
							}else OnInputDownBehaviours[oWc].Add( b );
							break;
						case ON_INPUT_ENTER:
							if( OnInputEnterBehaviours.Count == 0 || !OnInputEnterBehaviours.ContainsKey( oWc ) ){
								behaviours = new ArrayList( MAX_BEHAVIOURS_PER_COLLIDER );
								behaviours.Add( b );
								OnInputEnterBehaviours.Add( oWc, behaviours );
							}else OnInputEnterBehaviours[oWc].Add( b );
							break;
						case ON_INPUT_EXIT:
							if( OnInputExitBehaviours.Count == 0 || !OnInputExitBehaviours.ContainsKey( oWc ) ){
								behaviours = new ArrayList( MAX_BEHAVIOURS_PER_COLLIDER );
								behaviours.Add( b );
								OnInputExitBehaviours.Add( oWc, behaviours );
							}else OnInputExitBehaviours[oWc].Add( b );
							break;
						case ON_INPUT_OVER:
							if( OnInputOverBehaviours.Count == 0 || !OnInputOverBehaviours.ContainsKey( oWc ) ){
								behaviours = new ArrayList( MAX_BEHAVIOURS_PER_COLLIDER );
								behaviours.Add( b );
								OnInputOverBehaviours.Add( oWc, behaviours );
							}else OnInputOverBehaviours[oWc].Add( b );
							break;
						case ON_INPUT_UP:
							if( OnInputUpBehaviours.Count == 0 || !OnInputUpBehaviours.ContainsKey( oWc ) ){
								behaviours = new ArrayList( MAX_BEHAVIOURS_PER_COLLIDER );
								behaviours.Add( b );
								OnInputUpBehaviours.Add( oWc, behaviours );
							}else OnInputUpBehaviours[oWc].Add( b );
							break;
					}
				}	
			}
		}	
	}
	
	void Update(){
		switch( inputType ){
			case InputType.MOUSE:
				mousePosition = Input.mousePosition;
				MonitorMouseEvents();
				break;
			case InputType.TOUCH:
				// Each active touch is handled on its own, and per-finger state is keyed by
				// fingerId.
				for( i = 0; i<Input.touchCount; i++ ){
					MonitorTouchEvents( Input.touches[i] );
				}
				break;
		}
		
	}
	
	private void PrintReferences(Collider c1, Collider c2){
		string s1; string s2 = string.Empty;
		if( c1 == null ) s1 = "empty cache"; else s1 = c1.name;
		if( c2 == null ) s2 = "emtpy last"; else s2 = c2.name;
		print( s1 + ", " + s2);
	}
	
	/// <summary>
	/// Clears all per-finger state so the next touch that reuses this finger id starts with no
	/// previous collider.
	/// </summary>
	private void EndTouch( Touch touch ){
		onTouchBeganColliders.Remove( touch.fingerId );
		cachedTouchColliders.Remove( touch.fingerId );
		lastTouchColliders.Remove( touch.fingerId );
		refToCachedTouchCollider = refToLastTouchCollider = null;
	}
	
	private void MonitorTouchEvents( Touch touch ){	
		switch( touch.phase ){
			case TouchPhase.Began:
				//add the colliders to the list for when they end the touch
				onTouchBeganColliders.Add( touch.fingerId, GetCollider( touch.position ) ); 
				
				//if there's a collider on the position touched
				if( (Collider)onTouchBeganColliders[touch.fingerId] != null &&
					OnInputDownBehaviours.ContainsKey( (Collider)onTouchBeganColliders[touch.fingerId] ) )
					ExecuteMethods( OnInputDownBehaviours[(Collider)onTouchBeganColliders[touch.fingerId]], ON_INPUT_DOWN );
				break;
			case TouchPhase.Canceled:
				EndTouch( touch );
				break;
			case TouchPhase.Ended:
				//get a reference to the last cached collider
				onTouchEndedCollider = GetCollider( touch.position );
				if( onTouchEndedCollider != null ){
					//send the message
					if( OnInputExitBehaviours.ContainsKey( onTouchEndedCollider )) 
						ExecuteMethods( OnInputExitBehaviours[onTouchEndedCollider], ON_INPUT_EXIT );
					//if the last cached collider (the finger start position collider when it never moved or rested) == ended collider
					if( onTouchEndedCollider == (Collider)(lastTouchColliders.ContainsKey( touch.fingerId ) ? lastTouchColliders[touch.fingerId] : onTouchBeganColliders[touch.fingerId]) )
						if( OnInputUpBehaviours.ContainsKey( onTouchEndedCollider ) )
							ExecuteMethods( OnInputUpBehaviours[onTouchEndedCollider], ON_INPUT_UP );
				}else{
					//pointer exits last cached collider if so
					if( lastTouchColliders[touch.fingerId] != null &&
						OnInputExitBehaviours.ContainsKey( (Collider)lastTouchColliders[touch.fingerId] ) )
							ExecuteMethods( OnInputExitBehaviours[(Collider)lastTouchColliders[touch.fingerId]], ON_INPUT_EXIT );
				}
				EndTouch( touch );
				break;
			// Stationary is handled with Moved so that OnInputOver keeps firing every frame a
			// finger rests on a collider.
			case TouchPhase.Stationary: case TouchPhase.Moved:
				//as we don't know which information was stored for the finger id in the cached list,
				//(the user may have stopped the finger fraction after the last finger gesture) we need to remove
				//from both before adding a new one
				cachedTouchColliders.Remove( touch.fingerId );
				cachedTouchColliders.Add( touch.fingerId, GetCollider( touch.position ) );
				refToCachedTouchCollider = (Collider)cachedTouchColliders[touch.fingerId];
				refToLastTouchCollider = (Collider)lastTouchColliders[touch.fingerId];
				PrintReferences( refToCachedTouchCollider, refToLastTouchCollider );
				//check if our current collider is different from the last cached one
				if( refToCachedTouchCollider != refToLastTouchCollider ){
					//on exit
					if( refToLastTouchCollider != null && 
						OnInputExitBehaviours.ContainsKey( refToLastTouchCollider ) )
						ExecuteMethods( OnInputExitBehaviours[refToLastTouchCollider], ON_INPUT_EXIT );
					
					//on enter
					if( refToCachedTouchCollider != null && 
						OnInputEnterBehaviours.ContainsKey( refToCachedTouchCollider ) )
						ExecuteMethods( OnInputEnterBehaviours[refToCachedTouchCollider], ON_INPUT_ENTER );					
					
					//save the last touched collider (overwrites the previous collider value associated to this finger id)
					lastTouchColliders.Remove( touch.fingerId );
					// The Remove just above is required, because StoreLastCachedTouchCollider uses
					// Hashtable.Add, which throws when the finger id is already present.
					StoreLastCachedTouchCollider( touch, refToCachedTouchCollider );
				}else if( refToCachedTouchCollider == refToLastTouchCollider && refToLastTouchCollider != null ){
					//on over
					if( OnInputOverBehaviours.ContainsKey( refToLastTouchCollider ) )
						ExecuteMethods( OnInputOverBehaviours[refToLastTouchCollider], ON_INPUT_OVER );
						
					//save the last touched collider
					lastTouchColliders.Remove( touch.fingerId );
					StoreLastCachedTouchCollider( touch, refToCachedTouchCollider );
				}
				break;
		}		
	}
	
	/// <summary>
	/// Press, release and hover are exclusive within a frame, so enter and exit are not checked on
	/// frames where button 0 goes down or up.
	/// </summary>
	private void MonitorMouseEvents(){
		//to emulate the "MouseUp" event
		if( Input.GetMouseButtonDown(0) ){
			onMouseDownCollider = GetCollider();
			if( onMouseDownCollider != null && OnInputDownBehaviours.ContainsKey( onMouseDownCollider ) )
				ExecuteMethods( OnInputDownBehaviours[onMouseDownCollider], ON_INPUT_DOWN );
		}else if( Input.GetMouseButtonUp(0) ){
			onMouseUpCollider = GetCollider();
			// Up is sent only when the release lands on the same collider that was pressed.
			// Releasing over empty space sends nothing.
			if( onMouseUpCollider == onMouseDownCollider && onMouseUpCollider != null)
				if( OnInputUpBehaviours.ContainsKey( onMouseUpCollider ) ) 
					ExecuteMethods( OnInputUpBehaviours[onMouseUpCollider], ON_INPUT_UP );
			// Both are cleared so that a later release without a matching press cannot match a
			// stale collider.
			onMouseDownCollider = onMouseUpCollider = null;
		}else{
			cachedMouseCollider = GetCollider();
			if( cachedMouseCollider != lastMouseCollider ){
				//the mouse exited the last cached collider if true
				if( lastMouseCollider != null && OnInputExitBehaviours.ContainsKey( lastMouseCollider ) )
					ExecuteMethods( OnInputExitBehaviours[lastMouseCollider], ON_INPUT_EXIT );
				//the mouse entered a new collider if true
				if( cachedMouseCollider != null && OnInputEnterBehaviours.ContainsKey( cachedMouseCollider ) )
					ExecuteMethods( OnInputEnterBehaviours[cachedMouseCollider], ON_INPUT_ENTER );
				//store the last touched collider
				StoreLastCachedMouseCollider();
			}else if( cachedMouseCollider == lastMouseCollider && cachedMouseCollider != null ){
				// Over needs the same non-null collider on two consecutive hover frames. Hovering
				// empty space sends nothing.
				if( OnInputOverBehaviours.ContainsKey( cachedMouseCollider ) )
					ExecuteMethods( OnInputOverBehaviours[cachedMouseCollider], ON_INPUT_OVER );
				//store the last touched collider
				StoreLastCachedMouseCollider();
			}
		}
	}
	
	private void StoreLastCachedMouseCollider(){
		lastMouseCollider = cachedMouseCollider;
	}
	
	private void StoreLastCachedTouchCollider( Touch touch, Collider col ){
		lastTouchColliders.Add( touch.fingerId, col );
	}
	
	private Collider GetCollider(){
		RaycastHit hit;
		// Reads the mousePosition field, which Update refreshes only in MOUSE mode.
		Ray ray = mainCamera.ScreenPointToRay( mousePosition );
		Debug.DrawRay( ray.origin, ray.direction * MAX_RAY_DISTANCE, Color.red );
		
		if( Physics.Raycast(ray, out hit, MAX_RAY_DISTANCE, guiLayer ) )
		{
			return hit.collider;
		}
		
		return null;
	}
	
	private Collider GetCollider( Vector3 touchPosition ){
		RaycastHit hit;
		// Only x and y are kept, and the ray starts at the camera's near plane.
		Ray ray = mainCamera.ScreenPointToRay( new Vector3( touchPosition.x, touchPosition.y, 0 ));
	
		if( Physics.Raycast(ray, out hit, MAX_RAY_DISTANCE, guiLayer ) )
		{
			return hit.collider;
		}
		
		return null;
	}
	
	private MonoBehaviour[] GetColliderBehavioursForTouch( Collider col, string eventName ){
		MonoBehaviour[] behaviours = new MonoBehaviour[MAX_BEHAVIOURS_PER_COLLIDER]; // there will be only 10 behaviours per method per collider
		MonoBehaviour[] colliderBehaviours = col.gameObject.GetComponents<MonoBehaviour>();
		int k = 0;
		foreach ( MonoBehaviour b in colliderBehaviours ){
			MethodInfo[] methodInfos = b.GetType().GetMethods();
			foreach( MethodInfo methodInfo in methodInfos ){
				if( methodInfo.Name == eventName ){
					behaviours[k] = b;
					k++;
				}
			}
		}
		return behaviours;
	}
	
	private bool NotifyAboutGUILayer(int layer){
		int count = 0;
		UnityEngine.Object[] objects = FindObjectsOfType( typeof(GameObject) );
		foreach( GameObject o in objects )
			if( o.layer == layer ) count++;
		return (count == 0);
	}

	/// <summary>
	/// Type.GetMethod throws AmbiguousMatchException if the handler name is overloaded on that
	/// type.
	/// </summary>
	private void ExecuteMethods( object obj, string eventName ){
		if( obj != null )
			DelegateSupport.FastInvoke( obj.GetType().GetMethod( eventName ), obj, new object[0] );
	}
	
	private void ExecuteMethods( ArrayList list, string eventName ){
		if( list != null ){
			// Null entries are skipped. Each object gets the public method named eventName with no
			// arguments.
			foreach( object obj in list ){
				if( obj != null ){
					DelegateSupport.FastInvoke( obj.GetType().GetMethod( eventName ), obj, new object[0] );
				}
			}
		}
	}
}
