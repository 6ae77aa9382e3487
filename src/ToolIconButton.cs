/*
 * Tool icon that can be locked behind a purchase, a rewarded video or a full-screen ad. Start asks
 * UnlockManager whether the icon is unlocked; if not, it adds a lock image child and disables the
 * icon's Toggle. Clicks on a locked icon go to a video popup, a purchase popup or an ad, depending
 * on lockType and the lock sprite. When unlocked, a click plays a sound and fires m_onClick,
 * either directly or through OnToggleChange if a Toggle is present. Unlock saves the status
 * through UnlockManager and removes the lock.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;
using Fun.ADSDK;


public class ToolIconButton : MonoBehaviour,IPointerClickHandler
{
    /// <summary>
    /// None never locks. Iap shows iapUnlockSprite, while Video and FullScreen show adUnlockSprite.
    /// </summary>
    public enum LockType
    {
        None,
        Iap,
        Video,
        FullScreen,
    }

    [Header("Unlock Setting")]

    public string id;
    public LockType lockType;
    public IapPopUp.IapShopType iapShopType = IapPopUp.IapShopType.Full_MakeUp;
    public Sprite iapUnlockSprite;
    public Sprite adUnlockSprite;
    public Material unlockMat;
    public Vector2 lockImgPos;
    public float lockImgScale = 1;
    /// <summary>
    /// Applies only with a Toggle: when true, the click event fires only when the toggle switches
    /// from off to on.
    /// </summary>
    public bool oneClick = true;

    [Header("Call Funtions")]

    [SerializeField]
    private UnityEvent m_onClick = new UnityEvent();

    public bool isGoodMusic;
    private Toggle m_tg;
    private Image m_lockImg;
    /// <summary>
    /// The last toggle value seen, used by OnToggleChange to detect an off-to-on change.
    /// </summary>
    private bool m_tg_default;


    public UnityEvent onClickEvent
    {
        get { return m_onClick; }
    }

    #region MonoBehavior 
    // Use this for initialization
    void Start()
    {
        m_tg = GetComponent<Toggle>();
        if(m_tg)
        {
            m_tg.onValueChanged.AddListener(OnToggleChange);
            m_tg_default = m_tg.isOn;
        }

        if (lockType != LockType.None)
        {
            Sprite sprite = lockType == LockType.Iap ? iapUnlockSprite : adUnlockSprite;

            // The lock image is created only for a locked icon, so a non-null m_lockImg is what
            // OnPointerClick treats as locked.
            if (!UnlockManager.instance.GetSideIconUnlockStatus(this))
            {
                var lockImgObj = new GameObject("lockImg");
                m_lockImg = lockImgObj.AddComponent<Image>();
                m_lockImg.raycastTarget = false;
                m_lockImg.sprite = sprite;
                m_lockImg.material = unlockMat;

                m_lockImg.rectTransform.SetParent(transform);
                m_lockImg.transform.localPosition = new Vector3(lockImgPos.x, lockImgPos.y, -0.01f);
                m_lockImg.transform.localScale = Vector3.one * lockImgScale;
                m_lockImg.SetNativeSize();

                if (m_tg)
                {
                    // The toggle is made non-interactive so a locked tap cannot flip it, while
                    // OnPointerClick still receives the click.
                    m_tg.interactable = false;
                }
            }
        }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }
    /// <summary>
    /// Reacts only to interstitial ads, then unsubscribes itself before unlocking, so one ad
    /// unlocks once. Other ad types leave the subscription in place.
    /// </summary>
    void AdsRemoveHadler(AdType type)
    {
        if(type == AdType.AdTypeInterstitialAds)
        {
            PluginManager.Instance.OnAdsRemoveHandler -= AdsRemoveHadler;
            OnUnlock();
        }
    }
    #endregion

    public void OnPointerClick(PointerEventData eventData)
    {
        if(m_lockImg != null && lockType != LockType.None)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button36", 1f, 0f, true);

            // Each branch also checks that the sprite matches the lock type; a click that matches
            // no branch does nothing but play the sound.
            if (lockType == LockType.Video && m_lockImg.sprite == adUnlockSprite)
            {
                if (!eventData.dragging)
                    ShowVideoAlert();
            }
            else if(lockType == LockType.Iap && m_lockImg.sprite == iapUnlockSprite)
            {
                if (!eventData.dragging)
                    ShowIapPopUp();
            }
            else if(lockType == LockType.FullScreen && m_lockImg.sprite == adUnlockSprite)
            {
                if (eventData.dragging)
                    return;
                PluginManager.Instance.adsPlugin.ShowAd(2722);
                // Removing before adding keeps a single subscription even if the icon is tapped
                // repeatedly.
                PluginManager.Instance.OnAdsRemoveHandler -= AdsRemoveHadler;
                PluginManager.Instance.OnAdsRemoveHandler += AdsRemoveHadler;

            }
        }

        else
        {
            if (isGoodMusic)
            {
                AudioManager.Instance.PlaySoundEffect("UI/Starr", 1f, 0f, true);
            }
            else
            {

                AudioManager.Instance.PlaySoundEffect("UI/Click", 1f, 0f, true);
            }
            // With a Toggle, the event fires from OnToggleChange instead, so firing it here too
            // would call it twice.
            if (!m_tg)
            {
                onClickEvent.Invoke();
            }
        }
    }

    private void ShowVideoAlert()
    {
        var alertObj = Instantiate(Resources.Load<Transform>("MiniIapPopup"));
        alertObj.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        alertObj.localScale = Vector3.one;
        alertObj.localPosition = Vector3.zero;
        IapPopUp iapPopUp = alertObj.GetComponent<IapPopUp>();
        iapPopUp.shopType = iapShopType;
        // The popup gets this icon's id and calls OnUnlock when the video unlock succeeds.
        iapPopUp.SetVideoUnlockCallback(id, OnUnlock);
    }

    private void ShowIapPopUp()
    {
        var popUpObj = Instantiate(Resources.Load<Transform>("IapPopUp"));
        popUpObj.GetComponent<IapPopUp>().shopType = iapShopType;
        popUpObj.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        popUpObj.localScale = Vector3.one;
        popUpObj.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Plays an unlock sound and a particle effect that is destroyed after 3 s, then bounces the
    /// icon. Both tween targets read the scale when the sequence is built, so a scale of 1 goes to
    /// 1.2 and back to 1 over 0.4 s.
    /// </summary>
    private void OnUnlock()
    {
        Unlock();
        AudioManager.Instance.PlaySoundEffect("UI/KeyUnlock", 1f, 0f, true);
        var particle = Instantiate(Resources.Load<Transform>("IconParticle"));
        particle.transform.SetParent(transform);
        particle.transform.localScale = Vector3.one;
        particle.transform.localPosition = Vector3.zero;
        Destroy(particle.gameObject, 3);

        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOScale(transform.localScale.x + 0.2F, 0.2F));
        seq.Append(transform.DOScale(transform.localScale.x, 0.2F));
        seq.Play();
    }

    /// <summary>
    /// Saves the unlock first and works whether or not a lock image or Toggle exists. Clearing
    /// m_lockImg makes later clicks take the unlocked path.
    /// </summary>
    public void Unlock()
    {
        UnlockManager.instance.SaveSideIconUnlock(this);
        if (m_lockImg)
        {
            Destroy(m_lockImg.gameObject);
        }
        if (m_tg)
        {
            m_tg.interactable = true;
        }
        m_lockImg = null;
    }

    /// <summary>
    /// With oneClick, starting from off, switching on fires the event. Switching on again does not
    /// fire it, and switching off only records the new state, so the next switch on fires again.
    /// Without oneClick, every change fires the event.
    /// </summary>
    private void OnToggleChange(bool flag)
    {
        if (oneClick)
        {
            if (flag && m_tg_default != flag)
            {
                onClickEvent.Invoke();
            }
            m_tg_default = flag;
        }
        else
        {
            onClickEvent.Invoke();
        }
    }
}
