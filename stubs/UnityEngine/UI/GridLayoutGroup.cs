// Stand-in for the Unity engine: GridLayoutGroup and RectOffset (the settings only; children are not laid out).
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }

    [System.Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
    }
}

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
        public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }

        [SerializeField] Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField] Corner m_StartCorner;
        [SerializeField] TextAnchor m_ChildAlignment;
        RectOffset m_Padding;

        public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
        public Corner startCorner { get => m_StartCorner; set => m_StartCorner = value; }
        public TextAnchor childAlignment { get => m_ChildAlignment; set => m_ChildAlignment = value; }
        public RectOffset padding { get => m_Padding ??= new RectOffset(); set => m_Padding = value; }
    }
}
