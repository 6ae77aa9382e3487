using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Measures how much of its painter's area a stroke has covered: check points every gridStep pixels
/// over the source's opaque pixels (the whole canvas when none is opaque), marked with the painter's
/// own brush and mapping. Progress is the covered fraction, 0 to exactly 1.
/// </summary>
[RequireComponent(typeof(RenderTexturePainter))]
public class PaintCompleteChecker : MonoBehaviour
{
    public int gridStep = 8;

    private RenderTexturePainter m_painter;
    private List<Vector2> m_points;
    private int m_covered;
    private Vector2? m_lastPoint;

    public float Progress
    {
        get { return m_points == null ? 0f : (float)m_covered / m_points.Count; }
    }

    public void Drawing(Vector3 screenPos, Camera cam = null)
    {
        if (m_points == null)
        {
            BuildPoints();
        }
        Vector2 point;
        if (!m_painter.ScreenToCanvas(screenPos, cam, out point))
        {
            m_lastPoint = null;
            return;
        }
        List<Vector2> stamps = m_painter.StrokeStamps(m_lastPoint, point);
        m_lastPoint = point;
        // Covered points are swapped to the front of the list, so only the rest is tested.
        for (int i = m_covered; i < m_points.Count; i++)
        {
            foreach (Vector2 c in stamps)
            {
                if (m_painter.UnderBrush((int)m_points[i].x, (int)m_points[i].y, c))
                {
                    Vector2 p = m_points[i];
                    m_points[i] = m_points[m_covered];
                    m_points[m_covered] = p;
                    m_covered++;
                    break;
                }
            }
        }
    }

    public void EndDraw()
    {
        m_lastPoint = null;
    }

    private void BuildPoints()
    {
        m_painter = GetComponent<RenderTexturePainter>();
        m_painter.Init();
        Texture2D source = RenderTexturePainter.Readable(m_painter.sourceTexture);
        int w = m_painter.renderTexture.width, h = m_painter.renderTexture.height;
        int step = Mathf.Max(1, gridStep);
        var all = new List<Vector2>();
        m_points = new List<Vector2>();
        for (int y = Mathf.Min(step / 2, h - 1); y < h; y += step)
        {
            for (int x = Mathf.Min(step / 2, w - 1); x < w; x += step)
            {
                all.Add(new Vector2(x, y));
                if (source == null || source.GetPixel(x * source.width / w, y * source.height / h).a > 0f)
                {
                    m_points.Add(new Vector2(x, y));
                }
            }
        }
        if (m_points.Count == 0)
        {
            m_points = all;
        }
    }
}
