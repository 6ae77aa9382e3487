/*
 * Shows a level-select popup. Show instantiates the LevelSelectPopup prefab from Resources under
 * the root Canvas, Awake hides it above the screen, and Start fades the mask in and slides the
 * container down. Picking a level flips that level's icon to reveal the boy or girl character,
 * plays a random animation and the level's voice line, closes the popup and then spawns the
 * Loading prefab. The enabled flag blocks input until the slide-in ends, and again once a close or
 * a selection starts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class LevelSelectPopup : MonoBehaviour { 

    public Image mask;
    public RectTransform container;

    public GameObject boy;
    public GameObject girl;

    private int m_NextLv = 0;

    void Awake () {
        // Only the alpha is zeroed, so the mask keeps its tint for the later fade to 0.5.
        Color c = mask.color;
        c.a = 0f;
        mask.color = c;
        container.anchoredPosition = new Vector2(0f, 950f);

    }
	
	void Start () {

        mask.DOFade(.5f, 0.25f);

        // Input stays locked until the slide completes, at 0.6 s delay plus 0.75 s, so about 1.35
        // s.
        enabled = false;
        container.DOAnchorPosY(0f, 0.75f).SetDelay(0.6f).SetEase(Ease.OutBack).OnComplete(() => {
            enabled = true;
        });
        
    }

    public void OnClickClose(){
        if (enabled){
            enabled = false;
            AudioManager.Instance.PlaySoundEffect("UI/button_pop up close", 1f, 0f, true);
            
            container.DOScale(0f, 0.5f).SetEase(Ease.InBack);
            mask.DOFade(0f, 0.3f).SetDelay(0.3f).OnComplete(() => {
                Destroy(gameObject);
            });
        }
        
    }

    /// <summary>
    /// lv must match a container child named L plus the number; for example, 2 finds L2. The values
    /// 0 to 3 also pick the voice line in ShowIcon.
    /// </summary>
    public void OnSelectLv(int lv)
    {
        if (enabled)
        {
            m_NextLv = lv;
            enabled = false;
            AudioManager.Instance.PlaySoundEffect("UI/button36", 1f, 0f, true);
            Transform icon = container.Find("L" + lv);
            StartCoroutine( ShowIcon( icon ) );
        }
    }

    IEnumerator ShowIcon(Transform icon)
    {
        // A coin flip picks one of the two characters, which is moved under the icon and scaled up
        // 100 times to match it.
        Transform child = UnityEngine.Random.value > 0.5 ? boy.transform : girl.transform;
        child.parent = icon;
        child.localPosition = Vector3.zero;
        child.localScale = Vector3.one * 100f;
        // The icon is squashed to zero width, its Image child is swapped for the animated
        // character, and it is stretched back, a card-flip reveal.
        yield return icon.DOScaleX(0f, 0.5f).WaitForCompletion();

        Destroy(icon.Find("Image").gameObject);
        Animator anim = icon.GetComponentInChildren<Animator>(true);
        anim.gameObject.SetActive(true);
        anim.Play("None");
        yield return icon.DOScaleX(1f, 0.5f).WaitForCompletion();

        yield return new WaitForSeconds(.1f);

        anim.enabled = true;
        // The integer Random.Range excludes its upper bound, so this picks anim1 to anim4.
        int animIdx = Random.Range( 1 , 5);
        anim.Play("anim" + animIdx);
        if (m_NextLv == 0)
        {
            AudioManager.Instance.PlaySoundEffect("VO/map/map bath", 1f, 0, true);
        }
        else if (m_NextLv == 1)
        {
            AudioManager.Instance.PlaySoundEffect("VO/map/map kitchen", 1f, 0, true);
        }
        else if (m_NextLv == 2)
        {
            AudioManager.Instance.PlaySoundEffect("VO/map/map dress up", 1f, 0, true);
        }
        else if (m_NextLv == 3)
        {
            AudioManager.Instance.PlaySoundEffect("VO/map/map sleep", 1f, 0f, true);
        }
        yield return new WaitForSeconds(1f);



        AudioManager.Instance.PlaySoundEffect("UI/button_pop up close", 1f, 0f, true);
        container.DOScale(0f, 0.5f).SetEase(Ease.InBack);
        yield return mask.DOFade(0f, 0.3f).SetDelay(0.3f).WaitForCompletion();

        // Loading is spawned only after the mask fade has completed.
        Instantiate(Resources.Load<Loading>("Loading"));
    }

    

    public static void Show()
    {
        RectTransform prefab = Resources.Load<RectTransform>("LevelSelectPopup");
        if (prefab)
        {
            RectTransform instance = Instantiate(prefab);
            instance.SetParent(GameObject.Find("/Canvas").transform);
            instance.localScale = Vector3.one;
            instance.localPosition = Vector3.zero;
        }
    }

}
