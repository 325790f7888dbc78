/*
 * Drives one bacteria: it plays a looping animation named by m_animacionEstablecida, can wobble
 * around its spawn point, and dies on its first collision. The death step stops the animation,
 * plays a die sound, queues the matching death animation, disables the collider, adds one to
 * NivelController's kill count, spawns the 500 prefab at its position and destroys itself two
 * seconds later.
 */
using UnityEngine;
using System.Collections;

public class BacteriaController : MonoBehaviour {

	/// <summary>
	/// Each row holds one animation per colour in the same column order as indicesAnimacion, so a
	/// colour index found from a row-0 name picks the same colour in any other row; row 1 is the
	/// one used on death.
	/// </summary>
	public static string[,] animaciones = { 
												{"Bacteria_Amarilla", "Bacteria_Rosa", "Bacteria_Verde"}, 
												{"Bacteria_Amarilla_Muerte", "Bacteria_Rosa_Muerte", "Bacteria_Verde_Muerte"}, 
												{"Bacteria_Amarilla_Ataque", "Bacteria_Rosa_Ataque", "Bacteria_Verde_Ataque"},
												{"Bacteria_Amarilla_Dano", "Bacteria_Rosa_Dano", "Bacteria_Verde_Dano"}
											};
		
	public bool moverseEnSuLugar = false;
	
	private Vector3 initialPos;
	private Transform myTransform;
	
	private Vector2 randomPos;
	private float velocidad = 0.05f;
	
	private AnimationXMLComponentEnhanced componenteDeAnimacion;
	private int animacionInicial;
	private bool destruida;
	private string m_animacionEstablecida;
	private Hashtable indicesAnimacion = new Hashtable {
		{"Bacteria_Amarilla", 0},
		{"Bacteria_Rosa", 1},
		{"Bacteria_Verde", 2}
	};
	
	/// <summary>
	/// Reading this property is not side-effect free: each read picks a new random colour from row
	/// 0 and stores it in m_animacionEstablecida, which Start and the death lookup then use.
	/// </summary>
	public string animacionEstablecida{get{
		m_animacionEstablecida = animaciones[0, Random.Range(0,3)];
		return m_animacionEstablecida;
	}}
	
	public Transform prefabAnimacion500;
	private Transform texto500;

	void Awake () {
		componenteDeAnimacion = transform.GetComponent<AnimationXMLComponentEnhanced>();
	}	

	// Use this for initialization
	void Start () {	
		componenteDeAnimacion.Play( m_animacionEstablecida, 12);
		// Each axis gets a random signed extent in [-0.05, 0.05], which sets both the size and the
		// direction of the wobble.
		randomPos = new Vector2( Random.Range( -velocidad, velocidad ), Random.Range( -velocidad, velocidad ) );
		myTransform = transform;
		initialPos = transform.position;		
	}

	// Update is called once per frame
	void Update () {
		if ( moverseEnSuLugar ) {
			// PingPong runs from 0 to the extent and back, and Sign turns it toward the chosen
			// side; with randomPos.x = -0.03, x swings between initialPos.x and initialPos.x -
			// 0.03.
			myTransform.position = new Vector3( initialPos.x + Mathf.Sign( randomPos.x ) * Mathf.PingPong( Time.time * velocidad, Mathf.Abs( randomPos.x ) ), initialPos.y + Mathf.Sign( randomPos.y ) * Mathf.PingPong( Time.time * velocidad, Mathf.Abs( randomPos.y ) ), initialPos.z );
		}
	}

	void OnCollisionEnter( Collision collision ) {
        if (!destruida)
        {
            componenteDeAnimacion.Stop();
            BacteriasSoundController.instance.PlayClipAtPoint(BacteriasSoundController.Action.DIE);
            // The stored name is looked up in indicesAnimacion to get its column, so it must be
            // one of the three row-0 keys; "Bacteria_Rosa" gives 1 and queues
            // "Bacteria_Rosa_Muerte".
            componenteDeAnimacion.PlayQueued("" + animaciones[1, (int)indicesAnimacion[m_animacionEstablecida]], 15);
            // Disabling the collider, together with the destruida flag, keeps a second hit from
            // counting the same bacteria twice.
            gameObject.collider.enabled = false;
            NivelController.instance.bacteriasMuertas++;

            texto500 = Instantiate(prefabAnimacion500) as Transform;
            texto500.transform.localPosition = transform.position;            

			destruida = true;
			// The two-second delay leaves time for the queued death animation and the 500 text
			// before the object is removed.
			Destroy(gameObject, 2);
        }
	}	
	
	void RegresarAnimacion() {
	}
}	
