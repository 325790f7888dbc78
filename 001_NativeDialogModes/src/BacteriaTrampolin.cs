/*
 * Drives the object's height from an animation curve every frame, pinning x and z to zero and
 * sampling the curve at elapsed time times the negated multiplier. A separate bounce routine keeps
 * its own speed and error state.
 */
using UnityEngine;

public class BacteriaTrampolin : MonoBehaviour 
{
		
		private Transform myTransform;
		public AnimationCurve curvaY;
		[SerializeField] private float multiplicador;
		
	

		
		// Use this for initialization
		void Start () 
		{
				myTransform = transform;
		}
		
		// Update is called once per frame
		void Update ()
		{
				curvaY.postWrapMode = WrapMode.PingPong;
				
				
				// A positive multiplicador samples the curve at negative times.
				myTransform.position = new Vector3(0, 
						curvaY.Evaluate(Time.time * -multiplicador),
						0);
		}
		
	
		
		private Vector3 originalPosition;
		private float speed = 1e-13f;
		private float gravity = 9.81f;
		private float bounciness = 0.75f;
		private float minError = 1f;
		private float error = 10000f;
		private float kickIn = 0.5f;
		
		private void SimulateBounciness()
		{
				
				// Dropping below the rest height turns the speed upward, scales it by bounciness
				// and snaps the object back to that height.
				if (myTransform.position.y < originalPosition.y)
				{
						speed = Mathf.Abs (speed) * bounciness;
						myTransform.position = new Vector3(myTransform.position.x, originalPosition.y, myTransform.position.z);
						error = Mathf.Abs (speed) - (2 * gravity * Time.deltaTime);
				}
				
				if (Mathf.Abs (error) < minError)
				{
						speed = kickIn * 2;
						error = 20f;
				}
				
				
				
				myTransform.position += Vector3.up * speed;
				// Gravity's pull is scaled down by the error while the error is under 1.
				speed -= gravity * Time.deltaTime * ( Mathf.Abs(error) < 1 ? Mathf.Abs(error) : 1 );
				
				
				
		}
		
}
