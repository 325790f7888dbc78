/*
 * Each frame, moves this object to the world point under the mouse cursor at a fixed camera
 * distance, and publishes that point.
 */
using UnityEngine;

public class MouseMira : MonoBehaviour {
    private Transform myTransform;
    public Vector3 posicionMira;
    private float profundidad = 10.5f;

    void Start () {
        myTransform = transform;
    }

    void Update () {
        Vector3 posicion;
        // Here z is the distance in front of the camera, not a world z coordinate.
        posicion = Camera.mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, profundidad));
        myTransform.position = posicion;
        posicionMira = posicion;
    }
}
