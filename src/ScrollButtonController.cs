/*
 * Turns a button into a step scroller for a ScrollRect: each click plays a sound and tweens the
 * normalized scroll position by disY or disX over 0.4 s, with the sign chosen by direction.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScrollButtonController : MonoBehaviour {
	public ScrollRect scrollRect;
	public Direction direction;
	public float disY;
	public float disX;
	public enum Direction {
		UpBtn,
		DownBtn,
		RightBtn,
		LeftBtn,
	}

	void Start () {
		GetComponent<Button> ().onClick.AddListener (OnClickBtn);
	}

	void OnClickBtn () {
		AudioManager.Instance.PlaySoundEffect ("UI/button36");
		// Clicks do nothing while no ScrollRect is assigned or it is disabled.
		if (scrollRect && scrollRect.enabled) {
			if (direction == Direction.UpBtn) {
				// Example: at 0.9 with disY 0.3 the view tweens to 0.6; nothing happens once the
				// position is already at 0.
				if (scrollRect.verticalNormalizedPosition > 0) {
					scrollRect.DOVerticalNormalizedPos (scrollRect.verticalNormalizedPosition - disY, 0.4f);
				}
			} else if (direction == Direction.DownBtn) {
				if (scrollRect.verticalNormalizedPosition < 1) {
					scrollRect.DOVerticalNormalizedPos (scrollRect.verticalNormalizedPosition + disY, 0.4f);
				}
			} else if (direction == Direction.RightBtn) {
				if (scrollRect.horizontalNormalizedPosition < 1) {
					scrollRect.DOHorizontalNormalizedPos (scrollRect.horizontalNormalizedPosition + disX, 0.4f);
				}
			} else if (direction == Direction.LeftBtn) {
				if (scrollRect.horizontalNormalizedPosition > 0) {
					scrollRect.DOHorizontalNormalizedPos (scrollRect.horizontalNormalizedPosition - disX, 0.4f);
				}
			}
		}
	}

}
