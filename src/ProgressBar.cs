/*
 * Drives the fill amount of an Image from a 0 to 1 progress value, also in edit mode.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ProgressBar : MonoBehaviour
{
    public Image bar;

    [Range(0, 1)]
    [SerializeField]
    private float m_progress;

    public float progress
    {
        get { return m_progress; }
        set
        {
            // Only assignments through the property refresh the bar; inspector edits to m_progress
            // skip UpdateProgress.
            if (m_progress != value)
            {
                m_progress = value;
                UpdateProgress();
            }
        }
    }

    void Start()
    {
        if (bar)
        {
            bar.type = Image.Type.Filled;
        }
    }

    void UpdateProgress()
    {
        if (bar)
        {
            bar.fillAmount = progress;
        }
    }
}
