/*
 * Plays a short scale bounce on a target transform when the pointer goes down on this UI element,
 * firing onTouchDown first. Taps are ignored while this component is disabled, or while a Button
 * or Toggle on the target is disabled or not interactable.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class UITouchScale : MonoBehaviour, IPointerDownHandler, IEventSystemHandler
{
    public Transform target;
    public float changeScale = 0.07f;
    public float during = 0.5f;
    public Vector3 baseScale = Vector3.one;
    public bool onlyScale;

    private Button m_btn;
    private Toggle m_Toggle;
    public UnityEvent onTouchDown;


    private void Start()
    {
        if (!target)
        {
            target = transform;
        }
        // Button and Toggle are looked up once, on the target rather than on this object.
        m_btn = target.GetComponent<Button>();
        m_Toggle = target.GetComponent<Toggle>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (CheckEnable())
        {
            onTouchDown.Invoke();
            Anim();
        }
    }

    private bool CheckEnable()
    {
        // removeButtonClick in UIManager disables this component, which makes taps do nothing
        // here.
        if (!enabled)return false;
        if (m_Toggle != null) {
            if (!m_Toggle.IsInteractable() || !m_Toggle.enabled)
                return false;
        }
        if (m_btn != null)
        {
            if (!m_btn.IsInteractable() || !m_btn.enabled)
                return false;
        }
        return true;
    }

    public void Anim()
    {
        if (onlyScale)
        {
            Sequence sequence = DOTween.Sequence();
            // With baseScale 1 and changeScale 0.07, the target grows to 1.07 over half of during
            // and then returns.
            sequence.Append(target.DOScale(baseScale * (1.0f + changeScale), during / 2.0f));
            sequence.Append(target.DOScale(new Vector3(baseScale.x, baseScale.y, 1f), during / 2.0f));
            sequence.Play();
        }
        else
        {
            Sequence sequence = DOTween.Sequence();
            // A negative product means one axis is mirrored, and flipping the signs keeps the
            // visual effect the same. With baseScale (1,1), changeScale 0.07 and during 0.5, the
            // target goes to (1.07,0.93) and then (0.93,1.07) for 0.125 s each, then back over
            // about 0.167 s.
            if (baseScale.x * baseScale.y > 0) {
                sequence.Append(target.DOScale(new Vector3(baseScale.x + changeScale, baseScale.y - changeScale, 1f), during / 4.0f));
                sequence.Append(target.DOScale(new Vector3(baseScale.x - changeScale, baseScale.y + changeScale, 1f), during / 4.0f));
			}			
			else			
			{
                sequence.Append(target.DOScale(new Vector3(baseScale.x - changeScale, baseScale.y - changeScale, 1f), during / 4.0f));
                sequence.Append(target.DOScale(new Vector3(baseScale.x + changeScale, baseScale.y + changeScale, 1f), during / 4.0f));
            }
            sequence.Append(target.DOScale(new Vector3(baseScale.x, baseScale.y, 1f), during / 3.0f));
            sequence.Play();
		}
    }
}
