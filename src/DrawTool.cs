/*
 * Drives a RenderTexturePainter from screen positions. Draw moves this pen object under the point,
 * shows it and paints there, and EndDraw ends the stroke and hides the pen.
 */
using UnityEngine;

public class DrawTool : MonoBehaviour
{
    public RenderTexturePainter PainterCanvas;
    public Color PenColor;
    private Transform _triggerPos;

    public float PenScale = 1.0f;

    public void Draw(Vector3 position)
    {
        transform.position = Camera.main.ScreenToWorldPoint(position);
        gameObject.SetActive(true);
        PainterCanvas.Drawing(position);
    }

    /// <summary>
    /// Stop Save the draw result
    /// </summary>
    public void EndDraw()
    {
        // A hidden pen means no stroke is open, so repeated EndDraw calls end the painter's stroke
        // only once.
        if (!gameObject.activeSelf)
            return;
        PainterCanvas.EndDraw();
        gameObject.SetActive(false);
    }

    private void Awake()
    {
        PainterCanvas.penColor = PenColor;
        PainterCanvas.brushScale = PenScale;
        _triggerPos = transform.Find("TriggerPos");
    }

    public void ChangeColor(Color  color)
    {
        PenColor = color;
        PainterCanvas.penColor = PenColor;
        PainterCanvas.brushScale = PenScale;
    }

    public void SetErase(bool isErase)
    {
        PainterCanvas.isErase = isErase;
        // The eraser brush is 0.3 wider than the pen: PenScale 1.0 gives 1.3.
        PainterCanvas.brushScale = isErase ? PenScale + 0.3f : PenScale;
    }
}
