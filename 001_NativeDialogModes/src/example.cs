using UnityEngine;

[ExecuteInEditMode]
public class example : MonoBehaviour
{
    //How far apart are left and right, top and bottom
    public float left = -0.2f;
    public float right = 0.2f;
    public float top = 0.2f;
    public float bottom = -0.2f;
 
    // Use this for initialization
    void Start()
    {
       Matrix4x4 m = GetComponent<Camera>().projectionMatrix;
  
       // Flips the projection vertically once at start.
       m *= Matrix4x4.Scale(new Vector3(1, -1, 1));

       GetComponent<Camera>().projectionMatrix = m; 
    }
    void LateUpdate()
    {
        Matrix4x4 m = GetComponent<Camera>().projectionMatrix;
   
        // Mirrors horizontally: x's scale is kept negative, so the mirror holds from frame to frame.
        m[0, 0] = -Mathf.Abs(m[0, 0]);
 
        GetComponent<Camera>().projectionMatrix = m;  
    }   
 
    static Matrix4x4 PerspectiveOffCenter(float left, float right, float bottom, float top, float near, float far)
    {
        
        // Standard off-centre perspective; e.g. near 1, left -0.2, right 0.2 gives x = 5.
        float x = 2.0f * near / (right - left);
        float y = 2.0f * near / (top - bottom);
        float c = (right + left) / (right - left);
        float d = (top + bottom) / (top - bottom);
        float a = -(far + near) / (far - near);
        float b = -(2.0f * far * near) / (far - near);
        float e = -1.0f;
        Matrix4x4 m = new Matrix4x4();
        m[0, 0] = x; m[0, 1] = 0; m[0, 2] = c; m[0, 3] = 0;
        m[1, 0] = 0; m[1, 1] = y; m[1, 2] = d; m[1, 3] = 0;
        m[2, 0] = 0; m[2, 1] = 0; m[2, 2] = a; m[2, 3] = b;
        m[3, 0] = 0; m[3, 1] = 0; m[3, 2] = e; m[3, 3] = 0;
        return m;
    }
}
