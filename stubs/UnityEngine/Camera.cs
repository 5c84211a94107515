// Stand-in for the Unity engine: Camera (settings and the screen-to-world mapping; nothing renders).
namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        [SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] int m_CullingMask = -1;
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] float m_FarClipPlane = 1000f;

        public CameraClearFlags clearFlags { get => m_ClearFlags; set => m_ClearFlags = value; }
        public int cullingMask { get => m_CullingMask; set => m_CullingMask = value; }
        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public float farClipPlane { get => m_FarClipPlane; set => m_FarClipPlane = value; }

        // Perspective: a screen pixel (x, y) at distance z in front of the camera, in world space.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad) * p.z;
            float w = h * Screen.width / Screen.height;
            var local = new Vector3((p.x / Screen.width * 2f - 1f) * w, (p.y / Screen.height * 2f - 1f) * h, p.z);
            return transform.position + transform.rotation * local;
        }
    }
}
