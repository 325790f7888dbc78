using UnityEngine;

public class EscalarBackground2 : MonoBehaviour {
        // Use this for initialization
        void Start () {

        }
        // Update is called once per frame
        void Update () {

        }

        void OnMouseDown() {
            // Reports a design event named after the object when clicked.
            GA.API.Design.NewEvent(gameObject.name);
            print (gameObject.name);
        }
}
