/*
 * Plays a click sound and a short scale pulse when the user clicks or taps this object's 2D
 * collider. Multi-touch and clicks that land on UI are ignored.
 */
using UnityEngine;
using DG.Tweening;

public class MoreGameAnim : MonoBehaviour
{
    private float _baseScale;
    public float changeScale = 0.07f;
    public float during = 0.4f;

    void Update()
    {
        if (Input.touchCount >= 2)
            return;

        if (Input.GetMouseButtonDown(0) && !InputUtil.CheckMouseOnUI())
        {
            if (IsInputHitMoregame())
            {
                AudioManager.Instance.PlaySoundEffect("UI/button36", 1, 0, true);

                // Zero marks the rest scale as not yet captured, so it is read once on the first
                // hit and every later pulse returns to it.
                if (_baseScale == 0)
                {
                    _baseScale = transform.localScale.x;
                }

                // Killing the running tween lets a quick second click restart from the cached rest
                // scale. With rest scale 1 and changeScale 0.07, the object grows to 1.07 and
                // back, each half lasting during/2.
                transform.DOKill();
                Sequence seq = DOTween.Sequence();
                seq.Append(transform.DOScale(_baseScale * (1 + changeScale), during / 2));
                seq.Append(transform.DOScale(new Vector3(_baseScale, _baseScale, 1), during / 2));
                seq.Play();
            }
        }
    }

    private bool IsInputHitMoregame()
    {
        RaycastHit2D[] hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition),
        Vector2.zero, 0, LayerMask.NameToLayer("Everything"));

        foreach (RaycastHit2D hit in hits)
        {
            if (hit && hit.collider.gameObject == gameObject)
                return true;
        }

        return false;
    }
}
