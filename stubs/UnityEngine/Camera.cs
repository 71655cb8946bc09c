// Stand-in for UnityEngine.Camera (perspective projection of the screen through the camera's transform).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f; // vertical, in degrees

        public float aspect { get { return Screen.width / (float)Screen.height; } }

        // The first active object tagged "MainCamera" that has an enabled Camera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        // A ray from the camera through a screen point (pixels, origin bottom left).
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float x = (2f * position.x / Screen.width - 1f) * tan * aspect;
            float y = (2f * position.y / Screen.height - 1f) * tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f).normalized);
        }
    }
}
