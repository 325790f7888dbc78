using UnityEngine;
using System.Collections;

public class AnimateBurst : MonoBehaviour {
	
    //array for holding the textures
    public Texture[] frames;
   
     //frequency of the animation - how often the image will change
    private int frameFrequency = 20;
     //the current texture attached to the object - use this reference to change the texture
    private Material mat;
     //a holder variable for the number of the frame we are on
    private int frameControlPoint;
    //a flag to know when to stop the animation
    private bool animationIsStopped;
   
    // Use this for initialization
    void Start () {
         //assign mat to reference the texture of the game object
        mat = renderer.material; //means grab whatever material you find on the object attached to mat. material doesn't mean texture files necessarily
       //we do this so we can instantly change the texture if need be
    }
   
    // Update is called once per frame
     void Update () {
         //if the flag is set to true, exit the update function so animation is not run.
         if (animationIsStopped) {
             return;
         }
        //use mod to check it the current frame's loop iteration matches the frequency setting.  if so
         //change the frame.  a lower frame frequency speeds the animation up, a higher one slows it down.
         if (Time.frameCount % frameFrequency == 0) {
             mat.SetTexture("_MainTex", frames[frameControlPoint]); //change the frame by grabbing the matching item in the frames[] array
             //putting the image from the array into the main texture of the material
             //effectively changes the object's texture to that image.
             frameControlPoint++; //increase the count of the current frame for the next loop iteration
         }
         // Wrapping to 0 keeps the next lookup inside frames.
         if (frameControlPoint >= frames.Length) {
             frameControlPoint = 0; //if we reached the end of the animation, reset to the first frame
         }
    }
 
    private void StopAnimation() {
         //this function is supposed to get called by an animation event in order to stop the animation and leave the burst
         //on the screen for a while.
         float fadeout = 3;
         // The last frames keep cycling for 3 more seconds before the animation stops.
         StartCoroutine(DelayStop(fadeout));
     }
    //sets boolean to stop animation of burst.  This way the last frame can stay on screen while the glow animation
    //stays on screen.
    private IEnumerator DelayStop(float delay) {
        yield return new WaitForSeconds(delay);
        animationIsStopped = true;
    }
}
