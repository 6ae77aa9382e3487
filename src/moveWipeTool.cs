/*
 * Paints every frame at this object's own position into each painter and the checker on its
 * GameObject, with no dragging involved; Stop ends the current strokes, but Update draws again on
 * the next frame while the component is enabled.
 */
using UnityEngine;


public class moveWipeTool : MonoBehaviour
{
    public RenderTexturePainter[] painters;

    PaintCompleteChecker[] m_checkers;

    void Start()
    {
        m_checkers = new PaintCompleteChecker[painters.Length];

        for (int i = 0; i < painters.Length; i++)
        {
            m_checkers[i] = painters[i].GetComponent<PaintCompleteChecker>();
        }
    }

    void Update()
    {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
        for (int i = 0; i < painters.Length; i++)
        {
            painters[i].Drawing(screenPos, null, false);
            m_checkers[i].Drawing(screenPos, null);
        }
    }

    public void Stop()
    {
        for (int i = 0; i < painters.Length; i++)
        {
            painters[i].EndDraw();
            m_checkers[i].EndDraw();
        }
    }
}
