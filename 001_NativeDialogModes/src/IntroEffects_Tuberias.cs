using UnityEngine;

/// <summary>
/// Effectuates intro and outro effects based on the type of effect.
/// </summary>
public class IntroEffects_Tuberias : MonoBehaviour
{
	/// <summary>
	/// Signature of the effect methods.
	/// </summary>
	private delegate void EffectMethod();
	
	/// <summary>
	/// Defines the types of effects that can be used.
	/// </summary>
	public enum Effect
	{
		GLITCH = 0,
		LINEAR_EASE = 1,
		SMOOTH_EASE = 2,
		INVERSE_LINEAR_EASE = 3,
		INVERSE_SMOOTH_EASE = 4,
		ACCELERATION_EASE = 5,
		POP_FADE = 6
	}
	private EffectMethod OnEffect;
	private EffectMethod OnInitialize;

	/// <summary>
	/// Destination where this object will take off to.
	/// Default is transform.position + transform.forward * easeLength.
	/// </summary>
	private Vector3Object destination;
	
	/// <summary>
	/// If set to true, an effect will initialize
	/// when its script is executed for the first time.
	/// </summary>
	public bool initializeOnStart = true;
	
	/// <summary>
	/// The origin.
	/// </summary>
	private Vector3Object origin;
	
	/// <summary>
	/// Relative direction to the transform itself used for certain effects.
	/// </summary>
	private Vector3 transformRelativeDirection;

	/// <summary>
	/// The hide once.
	/// </summary>
	private bool hideOnce = false;

	/// <summary>
	/// Stores info of INVERSE_SMOOTH_EASE.
	/// </summary>
	[System.Serializable]
	public class InverseSmoothEaseArgs
	{
		public float easeTime;
		public float easeLength;
		public Vector3 direction;
		public bool isEffectLocal;

		[HideInInspector]
		public Vector3 currentVelocity;

		[HideInInspector]
		public Vector3 finalPosition;
		
		public InverseSmoothEaseArgs ()
		{
			this.easeTime = 1.5f;
			this.easeLength = 100f;
			this.isEffectLocal = true;
			this.direction = Vector3.forward;
		}
	}
	
	/// <summary>
	/// Stores info of SMOOTH_EASE
	/// </summary>
	[System.Serializable]
	public class SmoothEaseArgs
	{
		public float easeTime;
		public float easeLength;
		public Vector3 direction;
		public bool isEffectLocal;
		
		[HideInInspector]
		public Vector3 currentVelocity;
		
		public SmoothEaseArgs ()
		{
			this.easeTime = 1.5f;
			this.easeLength = 100f;
			this.isEffectLocal = true;
			this.direction = Vector3.forward;
		}
	}
	
	/// <summary>
	/// Stores info of LINEAR_EASE
	/// </summary>
	[System.Serializable]
	public class LinearEaseArgs
	{
		public float easeTime;
		public float easeLength;
		public Vector3 direction;
		public bool isEffectLocal;
		
		[HideInInspector]
		public float deltaTime;
		
		public LinearEaseArgs ()
		{
			this.easeTime = 1.5f;
			this.easeLength = 100f;
			this.isEffectLocal = true;
			this.direction = Vector3.forward;
		}
	}
	
	/// <summary>
	/// Stores info of ACCELERATION_EASE
	/// </summary>
	[System.Serializable]
	public class AccelerationEaseArgs
	{
		public float easeLength;
		public Vector3 direction;
		public bool isEffectLocal;
		public float acceleration;
		
		[HideInInspector]
		public float velocity;
		
		public AccelerationEaseArgs ()
		{
			this.easeLength = 100f;
			this.isEffectLocal = true;
			this.direction = Vector3.forward;
			this.acceleration = 9.31f;
			this.velocity = 0;
		}
	}
	
	/// <summary>
	/// Stores info of POP_FADE
	/// </summary>
	[System.Serializable]
	public class PopFadeArgs
	{
		public float startSize;
		public float endSize;
		public float scaleSpeed;
		public float showOffTime;
		
		[HideInInspector]
		public float elapsedTime;

		public float colorInSpeed;
		public float colorOutSpeed;

		[HideInInspector]
		public string colorProperty;
		
		[HideInInspector]
		public bool popFadeInEnded;
		
		public PopFadeArgs ()
		{
			this.startSize = 0.4f;
			this.endSize = 2.4f;
			this.scaleSpeed = 10f;
			this.showOffTime = 0.5f;
			this.elapsedTime = 0f;
			this.colorInSpeed = 1f;
			this.colorOutSpeed = 6f;
			this.colorProperty = "_Color";
			this.popFadeInEnded = false;
		}
	}

	#region Public variables

	public InverseSmoothEaseArgs inverseSmoothEaseArgs = new InverseSmoothEaseArgs();
	public SmoothEaseArgs smoothEaseArgs = new SmoothEaseArgs();
	public LinearEaseArgs linearEaseArgs = new LinearEaseArgs();
	public AccelerationEaseArgs accelerationEaseArgs = new AccelerationEaseArgs();
	public PopFadeArgs popFadeArgs = new PopFadeArgs();
	
	public bool showOffOnEndingEffect;
	/// <summary>
	/// The default enum value is 0, which is GLITCH.
	/// </summary>
	public Effect effect = new Effect();
	public bool destroyOnShowOff;
	public GameObject[] OnClearBehaviours;
	public string[] OnClearMethodsNames;

	#endregion
	
	#region Private variables

	private Transform myTransform;

	private Vector3 initialPosition; // Main reference to position
	private Vector3 initialScale;
	private Material cachedMaterial;
	/// <summary>
	/// White with zero alpha, the starting colour for the pop fade.
	/// </summary>
	private Color transparent = new Color(1f, 1f, 1f, 0f);
	private Camera thisCamera;
	
	/// <summary>
	/// Direction that the effect will go to.
	/// </summary>
	private bool dir;
	private bool dirSeg;
	private float degradado;
	
	/// <summary>
	/// Represents the error minimum for the floating point division in the smooth ease effects.
	/// </summary>
	private float minError = 0.008f;

	private bool endedGlitch;

	#endregion
	
	void Awake ()
	{
		this.myTransform = this.transform;
		this.thisCamera = GetComponent<Camera>();
		this.initialPosition = this.transform.position;
		this.initialScale = this.transform.localScale;
		
		// Set cachedMaterial, this renderer's own copy, if renderer exist.
		if (null != this.renderer)
			this.cachedMaterial = this.renderer.material;
		
		// The initializer is chosen once, from the value of effect at Awake. Changing effect later
		// has no effect on this until ShowUpMethod rebuilds the list. INVERSE_LINEAR_EASE has no
		// case, so it registers nothing and never moves.
		switch (effect)
		{
		case Effect.GLITCH:
			{
				OnInitialize += InitializeGlith;
				break;
				
			}
		case Effect.LINEAR_EASE:
			{
				OnInitialize += InitializeLinearEase;
				break;
			}
		case Effect.SMOOTH_EASE:
			{
				OnInitialize += InitializeSmoothEase;
				break;
			}
		case Effect.INVERSE_SMOOTH_EASE:
			{
				OnInitialize += InitializeInverseSmoothEase;
				break;
			}
		case Effect.ACCELERATION_EASE:
			{
				OnInitialize += InitializeAccelerationEase;
				break;
			}
		case Effect.POP_FADE:
			{
				OnInitialize += InitializePopFade;
				break;
			}
		}
	}
	
	void Start ()
	{
		if (this.initializeOnStart)
			if (null != OnInitialize) OnInitialize();
	}
	
	void Update ()
	{
		// A camera on this object moves its effect to LateUpdate, after other scripts have run
		// this frame; without one it runs here. Either way it runs once per frame.
		if (null == this.thisCamera)
		{
			if (null != OnEffect) OnEffect();
		}
	}

	void LateUpdate ()
	{
		if (null != this.thisCamera)
		{
			if (null != OnEffect) OnEffect();
		}
	}

	#region Methods

	/// <summary>
	/// Sets the destination of the effect, given an specific vector as parameter
	/// </summary>
	/// <param name="v_destination">V_destination.</param>
	private void SetDestination (Vector3 v_destination)
	{
		this.destination = v_destination;
	}

	/// <summary>
	/// Initializes the inverse smooth ease effect.
	/// </summary>
	private void InitializeInverseSmoothEase ()
	{
		// Place the transform relative to the effect's transform.
		if (inverseSmoothEaseArgs.isEffectLocal)
		{
			// The object is moved backwards by easeLength, then InverseSmoothEase brings it back
			// to initialPosition.
			Vector3 relativeDirection = this.myTransform.TransformDirection(-inverseSmoothEaseArgs.direction);
			this.myTransform.position = this.initialPosition + (relativeDirection) * inverseSmoothEaseArgs.easeLength;
			inverseSmoothEaseArgs.finalPosition = this.myTransform.position;
		}
		else
		{
			this.myTransform.position = this.initialPosition -
				(inverseSmoothEaseArgs.direction * inverseSmoothEaseArgs.easeLength);
		}

		// Save the final position.
		inverseSmoothEaseArgs.finalPosition = this.myTransform.position;
		
		// Add the effect.
		OnEffect += InverseSmoothEase;
	}
	
	/// <summary>
	/// Inverses the smooth ease method.
	/// </summary>
	private void InverseSmoothEase ()
	{
		// Modify transform's position.
		if (inverseSmoothEaseArgs.isEffectLocal)
		{
			Vector3 relativeDirection = this.myTransform.TransformDirection(smoothEaseArgs.direction);
			this.myTransform.position = Vector3.SmoothDamp (this.myTransform.position,
			                                                                       this.initialPosition,
			                                                                       ref inverseSmoothEaseArgs.currentVelocity,
			                                                                       inverseSmoothEaseArgs.easeTime);
		}
		else
		{
			this.myTransform.position = Vector3.SmoothDamp (this.myTransform.position,
			                                                                       this.initialPosition,
			   																	   ref inverseSmoothEaseArgs.currentVelocity,
			    																   inverseSmoothEaseArgs.easeTime);	
		}

		// Check if the effect has ended.
		if ((this.myTransform.position - this.initialPosition).magnitude / inverseSmoothEaseArgs.easeLength < this.minError &&
		   showOffOnEndingEffect)
		{
			this.ShowOff();
		}
	}
	
	/// <summary>
	/// Turns off the inverse smooth ease.
	/// </summary>
	private void InverseSmoothEaseOff ()
	{
		// Clear delegates
		if (null != OnEffect)
			OnEffect = null;

		// Execute other effects
		this.Clear();
	}
	
	/// <summary>
	/// Initializes the smooth ease method.
	/// </summary>
	private void InitializeSmoothEase ()
	{
		// If theres no destination, calculate one.
		if (null == this.destination)
		{
			// If transform's local position is used.
			if (smoothEaseArgs.isEffectLocal)
			{
				this.transformRelativeDirection = this.myTransform.TransformDirection(smoothEaseArgs.direction).normalized;

				this.destination = this.myTransform.position + (this.transformRelativeDirection * smoothEaseArgs.easeLength);
			}
			else // Global direction is used.
			{
				this.destination = this.myTransform.position + (smoothEaseArgs.direction.normalized * smoothEaseArgs.easeLength);
			}
		}
		else // Calculate other destination.
		{
			if (smoothEaseArgs.isEffectLocal)
			{
				this.transformRelativeDirection = this.myTransform.TransformDirection(smoothEaseArgs.direction).normalized;
				
				this.destination = Vector3Object.ToVector3(this.destination) + (this.transformRelativeDirection * smoothEaseArgs.easeLength);
			}
			else
			{ // Global direction is used.
				this.destination = Vector3Object.ToVector3(this.destination) + (smoothEaseArgs.direction.normalized * smoothEaseArgs.easeLength);
			}
		}
		// Add the delegate.
		OnEffect += SmoothEase;
	}
	
	/// <summary>
	/// Smoothly moves the transform to its destination from its origin.
	/// </summary>
	private void SmoothEase ()
	{
		if (linearEaseArgs.isEffectLocal)
		{
			this.myTransform.position = Vector3.SmoothDamp (this.myTransform.position,
			                                                         Vector3Object.ToVector3(this.destination),
			                                                         ref smoothEaseArgs.currentVelocity,
			                                                         smoothEaseArgs.easeTime);
		}
		else
		{
			this.myTransform.position = Vector3.SmoothDamp (this.myTransform.position,
																 Vector3Object.ToVector3(this.destination),
			                                					 ref smoothEaseArgs.currentVelocity,
			                                					 smoothEaseArgs.easeTime);
		}
		// Check if effect has ended.
		if ((this.myTransform.position - Vector3Object.ToVector3(this.destination)).magnitude / smoothEaseArgs.easeLength < this.minError &&
		    showOffOnEndingEffect)
		{
			this.ShowOff();
		}
	}
	
	/// <summary>
	/// Turns off the smooth ease.
	/// </summary>
	private void SmoothEaseOff ()
	{
		if (null != OnEffect)
			OnEffect = null;
		
		this.Clear();
	}

	/// <summary>
	/// Turns on linear ease method.
	/// </summary>
	private void InitializeLinearEase ()
	{
		this.linearEaseArgs.deltaTime = 0f;
		// The move restarts from initialPosition at progress 0.
		this.myTransform.position = this.initialPosition;
		// Add the delegate.
		OnEffect += LinearEase;
	}
	
	/// <summary>
	/// Linearly moves the transform to its destination from its origin.
	/// </summary>
	private void LinearEase ()
	{
		if (linearEaseArgs.isEffectLocal)
		{
			Vector3 relativeDirection = this.myTransform.TransformDirection(linearEaseArgs.direction);
			
			this.myTransform.position = Vector3.Lerp (this.initialPosition,
			                                     	  this.initialPosition + (relativeDirection * linearEaseArgs.easeLength),
			                                     	  this.linearEaseArgs.deltaTime);
		}
		else
		{
			this.myTransform.position = Vector3.Lerp (this.initialPosition,
			                                           this.initialPosition + (linearEaseArgs.direction * linearEaseArgs.easeLength),
			                                           	this.linearEaseArgs.deltaTime);
		}
		
		// Check if the effect has ended.
		if (linearEaseArgs.deltaTime > 1f && showOffOnEndingEffect)
			{
				// ShowOff may destroy the object, but Unity only removes it at the end of the
				// frame, so the lines below still run. initialPosition becomes the end point, and
				// a later run starts from there.
				ShowOff();
				this.myTransform.position = Vector3.Lerp (this.initialPosition,
			                                               this.initialPosition + ((linearEaseArgs.isEffectLocal ? this.myTransform.TransformDirection(linearEaseArgs.direction) : linearEaseArgs.direction) * linearEaseArgs.easeLength),
			                                           	   1f);
				this.initialPosition = this.myTransform.position;
			}
		
		// deltaTime is normalised progress, not seconds. With easeTime 1.5 it grows by about 0.67
		// per second. Lerp clamps it to 1, so the position stays at the end even if it keeps
		// growing.
		linearEaseArgs.deltaTime += Time.deltaTime / linearEaseArgs.easeTime;
	}
	
	/// <summary>
	/// Turns off the linear ease.
	/// </summary>
	private void LinearEaseOff ()
	{
		if (null != OnEffect)
			OnEffect = null;
		
		this.Clear();
	}

	/// <summary>
	/// Initializes the glitch.
	/// </summary>
	private void InitializeGlith ()
	{
		this.dir = true;
		this.degradado = 0.5f;
		
		OnEffect += this.Glitch;

		this.endedGlitch = false;
	}
	
	/// <summary>
	/// Simple glitch effect, 
	/// </summary>
	private void Glitch ()
	{
		if (this.dir)
		{
			// This is frame-based, not time-based. Scale rises 0.04 per frame until x reaches 1.4,
			// then falls 0.04 per frame until x is no longer above 0.9.
			if (this.transform.localScale.x < 1.4f)
				this.transform.localScale += Vector3.one * 0.04f;
			else
				if (this.transform.localScale.x >= 1.4f)
					this.dir = false;
		}
		else
		if (this.transform.localScale.x > 0.9f)
			this.transform.localScale -= Vector3.one * 0.04f;
	}

	/// <summary>
	/// Turns off the glitch.
	/// </summary>
	private void GlitchOff ()
	{
		this.transform.localScale += new Vector3 (0.08f, 0.06f, 0.08f);
		this.degradado -= 0.05f;
		// Alpha starts at 0.5 and drops 0.05 per frame, so it reaches 0 after about 10 frames.
		// Accessing renderer.material gives this renderer its own material copy.
		this.renderer.material.SetColor ("_TintColor", new Color (0.5f, 0.5f, 0.5f, this.degradado));

		// GlitchOff stays in OnEffect and keeps running every frame after this. endedGlitch limits
		// Clear and the 5 s Destroy to a single call.
		if (this.degradado <= 0f && !this.endedGlitch)
		{
			this.transform.position = new Vector3(100, 100, 100);
			this.renderer.material.SetColor ("_TintColor", new Color (0.5f, 0.5f, 0.5f, 0.5f));
			this.Clear();
			this.endedGlitch = true;
			Destroy (this.gameObject, 5f);
		}
	}
	
	/// <summary>
	/// Initializes the acceleration ease.
	/// </summary>
	void InitializeAccelerationEase ()
	{
		// If theres no destination, calculate one.
		if (null == this.destination)
		{
			// If transform's local position is used.
			if (accelerationEaseArgs.isEffectLocal)
			{
				this.transformRelativeDirection = this.myTransform.TransformDirection(accelerationEaseArgs.direction).normalized;
				
				this.destination = this.myTransform.position + (this.transformRelativeDirection * accelerationEaseArgs.easeLength);
			}
			else // Global direction is used.
			{
				this.destination = this.myTransform.position + (accelerationEaseArgs.direction.normalized * accelerationEaseArgs.easeLength);
			}
		}
		else // Calculate other destination.
		{
			if (accelerationEaseArgs.isEffectLocal)
			{
				this.transformRelativeDirection = this.myTransform.TransformDirection(accelerationEaseArgs.direction).normalized;

				print (this.name + ", " + Vector3Object.ToVector3(this.destination) + ", " + this.transformRelativeDirection + ", " + accelerationEaseArgs.easeLength);
				this.destination = Vector3Object.ToVector3(this.destination) + (this.transformRelativeDirection * accelerationEaseArgs.easeLength);
				print (this.name + ", " + Vector3Object.ToVector3(this.destination));
			}
			else
			{ // Global direction is used.
				this.destination = Vector3Object.ToVector3(this.destination) + (accelerationEaseArgs.direction.normalized * accelerationEaseArgs.easeLength);
			}
		}
		
		// The speed is reset so each run starts from rest.
		accelerationEaseArgs.velocity = 0f;
		
		// Add the delegate
		OnEffect += AccelerationEase;
	}

	/// <summary>
	/// Accelerates the ease.
	/// </summary>
	private void AccelerationEase ()
	{
		// velocity is added to the position once per frame without Time.deltaTime, so it is a
		// distance per frame. At 60 fps after one second it is about 9.31 with the default
		// acceleration, so the object moves about 9.31 units per frame.
		accelerationEaseArgs.velocity += accelerationEaseArgs.acceleration * Time.deltaTime;
		
		if (accelerationEaseArgs.isEffectLocal)
		{
			myTransform.position += transformRelativeDirection * accelerationEaseArgs.velocity;
		}
		else
		{
			myTransform.position += accelerationEaseArgs.direction.normalized * accelerationEaseArgs.velocity;
		}

		// The vector that we will use to check in which side of the frustum the camera is.
		Vector3 future = myTransform.position - Vector3Object.ToVector3(destination);
		// The easeLenth along with the effect direction, local or global.
		Vector3 easeVector = accelerationEaseArgs.easeLength * -(accelerationEaseArgs.isEffectLocal ? transformRelativeDirection : accelerationEaseArgs.direction.normalized);
		// Gets if the vectors are the same, this means if the camera is behind the canvas.
		float check = Vector3.Dot(future, easeVector);
		if (check < 0f && showOffOnEndingEffect)
		{
			ShowOff();
		}
	}

	/// <summary>
	/// Accelerates the ease off.
	/// </summary>
	private void AccelerationEaseOff ()
	{
		// Clear delegates
		if (null != OnEffect)
			OnEffect = null;
		
		// Execute other effects
		this.Clear();
	}

	/// <summary>
	/// Initializes the pop fade effect, which consists in two steps:
	/// 1. Pops up and fades in.
	/// 2. Pop outs and fades off.
	/// </summary>
	void InitializePopFade ()
	{
		// Step 1.
		// Set initial color to transparent.
		this.cachedMaterial.SetColor(popFadeArgs.colorProperty, this.transparent);
		
		// Set initial size to specified value.
		this.myTransform.localScale = Vector3.Scale (this.initialScale, Vector3.one * popFadeArgs.startSize);
		
		// Step 2.
		this.popFadeArgs.elapsedTime = 0f;
		this.popFadeArgs.popFadeInEnded = false;

		// Add the effect.
		OnEffect += PopFade;
	}
	
	/// <summary>
	/// Pops up.
	/// </summary>
	void PopFade ()
	{
		// Step 1.
		bool eFlag = false;
		
		// Check if colorful.
		if (this.cachedMaterial.GetColor(popFadeArgs.colorProperty).a < 1f && !this.popFadeArgs.popFadeInEnded)
		{
			// Alpha rises by colorInSpeed per second, so at 1 a full fade-in takes about one
			// second. RGB is forced to white.
			this.cachedMaterial.SetColor(popFadeArgs.colorProperty, new Color (1f,1f,1f, this.cachedMaterial.GetColor(popFadeArgs.colorProperty).a +
			                                 popFadeArgs.colorInSpeed * Time.deltaTime));
		}
		else
		{
			eFlag = true;
		}
		
		// Check if has reached the final scale.
		bool sFlag = false;
		if (this.myTransform.localScale.x < this.initialScale.x && !this.popFadeArgs.popFadeInEnded)
		{
			this.myTransform.localScale = Vector3.Scale (this.myTransform.localScale, 
			                                             Vector3.one * (1f + (this.popFadeArgs.scaleSpeed / 100f)));
		}
		else
		{
			sFlag = true;
		}
		
		// Check if end of step 1
		if(eFlag == true && sFlag == true && !this.popFadeArgs.popFadeInEnded)
		{
			this.popFadeArgs.popFadeInEnded = true;
		}
		
		// Step 2.
		if (eFlag && sFlag)
		{
			// Check if time is up.
			
			if (this.popFadeArgs.elapsedTime < this.popFadeArgs.showOffTime)
			{
				// This holds the full pose for showOffTime seconds before step 2 starts.
				this.popFadeArgs.elapsedTime += Time.deltaTime;
			}
			else
			{
				// Step 2.
				bool colorFlag = false;
				// Check if colorful.
				if (this.cachedMaterial.GetColor(popFadeArgs.colorProperty).a > 0f)
				{
					// The default colorOutSpeed of 6 clears alpha in about 1/6 second. Growth to
					// endSize (2.4) from full size takes about 10 frames at 10% per frame.
					this.cachedMaterial.SetColor(popFadeArgs.colorProperty, new Color (1f,1f,1f, this.cachedMaterial.GetColor(popFadeArgs.colorProperty).a -
					                                 popFadeArgs.colorOutSpeed * Time.deltaTime));
				}
				else
				{
					colorFlag = true;
				}
				
				// Check if has reached the final scale.
				bool scaleFlag = false;
				if (this.myTransform.localScale.x < this.initialScale.x * this.popFadeArgs.endSize)
				{
					this.myTransform.localScale = Vector3.Scale (this.myTransform.localScale, 
			                                             Vector3.one * (1f + (this.popFadeArgs.scaleSpeed / 100f)));
				}
				else
				{
					scaleFlag = true;
				}
				
				// Both fade and growth must be done. With showOffOnEndingEffect off, the object
				// stays faded and enlarged.
				if (scaleFlag && colorFlag && this.showOffOnEndingEffect)
				{
					ShowOff ();
				}
				// -- End of step 2.
			}
		}
	}
	
	/// <summary>
	/// Pops Out.
	/// </summary>
	void PopFadeOff ()
	{
		this.Clear ();
	}

	/// <summary>
	/// Shows up this instance.
	/// </summary>
	public void ShowUpMethod ()
	{
		// This acts only when initializeOnStart is false. The first call runs the initializer
		// built in Awake. Later calls rebuild it from the current effect, so a replay starts a
		// fresh run.
		if (!this.initializeOnStart && null != OnInitialize)
		{
			OnInitialize();
			OnInitialize = null;
		}
		else if (!initializeOnStart && null == OnInitialize)
		{
			switch (effect)
			{
			case Effect.GLITCH:
				{
					OnInitialize += InitializeGlith;
					break;
					
				}
			case Effect.LINEAR_EASE:
				{
					OnInitialize += InitializeLinearEase;
					break;
				}
			case Effect.SMOOTH_EASE:
				{
					OnInitialize += InitializeSmoothEase;
					break;
				}
			case Effect.INVERSE_SMOOTH_EASE:
				{
					OnInitialize += InitializeInverseSmoothEase;
					break;
				}
			case Effect.ACCELERATION_EASE:
				{
					OnInitialize += InitializeAccelerationEase;
					break;
				}
			case Effect.POP_FADE:
				{
					OnInitialize += InitializePopFade;
					break;
				}
			}

			if (null != OnInitialize) OnInitialize();
			OnInitialize = null;
		}
	}

	/// <summary>
	/// Show Up.
	/// </summary>
	public void ShowUp ()
	{
		this.ShowUpMethod();
	}
	
	/// <summary>
	/// Show up for the host to see.
	/// </summary>
	public void ShowUpOnly()
	{
		hideOnce = true;
		this.ShowUpMethod();
	}
	
	/// <summary>
	/// Calls off effect methods.
	/// </summary>
	public void ShowOff ()
	{
		switch (effect)
		{
		case Effect.GLITCH:
			{
				OnEffect = null;
				OnEffect += this.GlitchOff;
				break;
				
			}
		case Effect.LINEAR_EASE:
			{
				OnEffect = null;
				this.LinearEaseOff();
				break;
			}
		case Effect.SMOOTH_EASE:
			{
				OnEffect = null;
				SmoothEaseOff();
				break;
			}
		case Effect.INVERSE_SMOOTH_EASE:
			{
				OnEffect = null;
				InverseSmoothEaseOff();
				break;
			}
		case Effect.ACCELERATION_EASE:
			{
				OnEffect = null;
				AccelerationEaseOff();
				break;
			}
		case Effect.POP_FADE:
			{
				OnEffect = null;
				PopFadeOff();
				break;
			}
		}
	}

	/// <summary>
	/// Call methods on prefabs when this effect ends.
	/// </summary>
	private void Clear ()
	{
		// A ShowUpOnly run skips one round of messages and destruction. The flag is consumed here,
		// so the next ending behaves normally.
		if (hideOnce)
		{
			hideOnce = false;
			return;
		}
		// Call methods on prefabs when intro ends.
		foreach(GameObject prefab in OnClearBehaviours)
		{
			if(null != prefab)
			{
				foreach(string methodName in OnClearMethodsNames)
				{
					// Each method name goes to every listed object and its children.
					// DontRequireReceiver lets objects without that method ignore it. Null entries
					// are skipped.
					prefab.BroadcastMessage(methodName, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		if (destroyOnShowOff)
			Destroy (this.gameObject);
	}
	
	/// <summary>
	/// Prints the delegates.
	/// </summary>
	private void PrintDelegates ()
	{
		if (OnEffect == null)
		{
			print("There are no delegates.");
			return;
		}
		
		System.Delegate[] delegateList = OnEffect.GetInvocationList();
		
		string methodNames = string.Empty;
		foreach(System.Delegate d in delegateList)
		{
			methodNames += d.Method + ", ";
		}
		print("Delegates are: " + methodNames);
	}
	
	#endregion
}
