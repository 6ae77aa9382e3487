/*
 * Puts a lock overlay on an icon whose content is not yet unlocked, and routes taps either to an
 * unlock path or to the icon's own click event. Start asks UnlockManager whether the icon is
 * unlocked and, if not, builds a child sprite as the lock. While that sprite exists, a tap opens a
 * video popup, a purchase popup or an interstitial ad depending on lockType. The video popup gets
 * OnUnlock as its unlock callback and an interstitial ad event also runs it. OnUnlock records the
 * unlock through UnlockManager, removes the lock and plays feedback. Without a lock, taps play a
 * click sound and invoke the click event.
 */
using DG.Tweening;
using Fun.ADSDK;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIToolIconButton : MonoBehaviour
{
    [Header("Unlock Setting")]
    public string id;

    /// <summary>
    /// None means the icon is never locked. Video and FullScreen both show adUnlockSprite, and Iap
    /// shows iapUnlockSprite.
    /// </summary>
    public LockType lockType;

    public IapPopUp.IapShopType iapShopType = IapPopUp.IapShopType.Full_MakeUp;

    public Sprite iapUnlockSprite;

    public Sprite adUnlockSprite;

    public Vector2 lockSprPos;

    public float lockSprScale = 1.0f;

    public bool isSpriteDrag;

    public bool isGrayIcon;

    public bool isSmallGame;

    public bool isGoodMusic;

    public Material mt;

    /// <summary>
    /// Non-null exactly while the lock overlay exists; the click handlers use it as the locked
    /// flag.
    /// </summary>
    private SpriteRenderer m_lockSpr;

    [Header("Call Funtions")]
    [SerializeField]
    private UnityEvent m_onClick = new UnityEvent();

    public enum LockType
    {
        None,
        Iap,
        Video,
        FullScreen
    }

    public UnityEvent onClickEvent
    {
        get
        {
            return m_onClick;
        }
    }

    private void Start()
    {
        ///判断解锁方式
        if (lockType != LockType.None)
        {
            //icon是否解锁
            var sprIconUnlock = lockType == LockType.Iap ? iapUnlockSprite : adUnlockSprite;
            // UnlockManager's check also passes when the matching pack or the full version was
            // bought, or when the icon's own unlock was saved less than 24 hours ago. A timed
            // unlock therefore brings the lock back on a Start that runs after that window.
            if (!UnlockManager.instance.GetSideIconUnlockStatusByUi(this))
            {
                GameObject gobj = new GameObject("lockImg");
                m_lockSpr = gobj.AddComponent<SpriteRenderer>();
                m_lockSpr.sprite = sprIconUnlock;
                if (isGrayIcon)
                {
                    // Dims the lock sprite to about 39% brightness at full opacity; UnGrayIcon
                    // restores white.
                    m_lockSpr.color = new Color(0.392156869f, 0.392156869f, 0.392156869f, 1f);
                }
                m_lockSpr.gameObject.transform.parent = transform;
                if (isSmallGame && mt != null)
                {
                    m_lockSpr.material = mt;
                    // Copies the sorting layer of this object's own SpriteRenderer, which must
                    // exist for this branch.
                    m_lockSpr.sortingLayerName = transform.GetComponent<SpriteRenderer>().sortingLayerName;
                }
                m_lockSpr.sortingOrder = 35;
                // Offsets the lock by lockSprPos and slightly along negative z relative to the
                // icon.
                m_lockSpr.gameObject.transform.localPosition = new Vector3(lockSprPos.x, lockSprPos.y, -0.2f);
                m_lockSpr.gameObject.transform.localScale = Vector3.one * lockSprScale;
            }
        }
        if (isSpriteDrag)
        {
            // A drag icon with no lock is made interactive at once: it is moved to the Default
            // layer and its click event is fired, the same steps Unlock takes.
            if (m_lockSpr == null || lockType == LockType.None)
            {
                gameObject.layer = LayerMask.NameToLayer("Default");
                if (onClickEvent != null)
                {
                    onClickEvent.Invoke();
                }
            }
        }
    }

    public void UnGrayIcon()
    {
        if (m_lockSpr != null)
        {
            m_lockSpr.color = new Color(1f, 1f, 1f, 1f);
        }
    }
    public void OnPointerClick(BaseEventData eventData)
    {

        if (m_lockSpr != null && lockType != LockType.None)
        {
            //钥匙解锁音效
            AudioManager.Instance.PlaySoundEffect("UI/button36", 1, 0, true);
            // Each branch runs only when the overlay shows the sprite that matches lockType; with
            // a mismatched sprite, a tap only plays the key sound.
            if (lockType == LockType.Video && m_lockSpr.sprite == adUnlockSprite)
            {
                ShowVideoAlert();
            }
            else if (lockType == LockType.Iap && m_lockSpr.sprite == iapUnlockSprite)
            {
                ShowIapPopUp();
            }
            else if (lockType == LockType.FullScreen && m_lockSpr.sprite == adUnlockSprite)
            {
                PluginManager.Instance.adsPlugin.ShowAd(2722);
                // This subscribes once however often it is clicked, and unsubscribes only when an
                // interstitial event arrives, which also unlocks the icon.
                PluginManager.Instance.OnAdsRemoveHandler -= AdsRemoveHadler;
                PluginManager.Instance.OnAdsRemoveHandler += AdsRemoveHadler;
            }
        }
        else
        {
            //点击音效 临时添加
            if (isGoodMusic)
            {
                AudioManager.Instance.PlaySoundEffect("UI/Starr", 1, 0, true);
            }
            else
            {
                AudioManager.Instance.PlaySoundEffect("UI/Click", 1, 0, true);
            }
            onClickEvent.Invoke();
        }
    }

    private void AdsRemoveHadler(AdType type)
    {
        if (type == AdType.AdTypeInterstitialAds)
        {
            PluginManager.Instance.OnAdsRemoveHandler -= AdsRemoveHadler;
            OnUnlock();
        }

    }

    public void OnPointerClickByOther()
    {
        // Runs the same flow as OnPointerClick without needing event data, after logging lockType
        // at error level.
        Debug.LogError(lockType);
        if (m_lockSpr != null && lockType != LockType.None)
        {
            //钥匙解锁音效
            AudioManager.Instance.PlaySoundEffect("UI/button36", 1, 0, true);
            if (lockType == LockType.Video && m_lockSpr.sprite == adUnlockSprite)
            {
                ShowVideoAlert();
            }
            else if (lockType == LockType.Iap && m_lockSpr.sprite == iapUnlockSprite)
            {
                ShowIapPopUp();
            }
            else if (lockType == LockType.FullScreen && m_lockSpr.sprite == adUnlockSprite)
            {
                PluginManager.Instance.adsPlugin.ShowAd(2722);
                PluginManager.Instance.OnAdsRemoveHandler -= AdsRemoveHadler;
                PluginManager.Instance.OnAdsRemoveHandler += AdsRemoveHadler;
            }
        }
        else
        {
            //点击音效 临时添加
            if (isGoodMusic)
            {
                AudioManager.Instance.PlaySoundEffect("UI/Starr", 1, 0, true);
            }
            else
            {
                AudioManager.Instance.PlaySoundEffect("UI/Click", 1, 0, true);
            }
            onClickEvent.Invoke();
        }
    }

    private void ShowVideoAlert()
    {
        ///弹出视频解锁
        Transform t = Instantiate(Resources.Load<Transform>("MiniIapPopup"));
        // A GameObject tagged Canvas must exist in the scene, otherwise this line throws.
        t.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        // Scale and position are reset after reparenting, so the popup sits at the canvas origin
        // at its prefab size.
        t.localScale = Vector3.one;
        t.localPosition = Vector3.zero;
        if (isSmallGame)
        {
            Canvas canvas = t.GetComponent<Canvas>();
            if (canvas != null)
            {
                // For small-game icons the popup is raised onto the Bear sorting layer; the
                // purchase popup uses order 61, one above this.
                canvas.sortingLayerName = "Bear";
                canvas.sortingOrder = 60;
            }
        }

        IapPopUp pop = t.GetComponent<IapPopUp>();
        pop.shopType = iapShopType;
        pop.SetVideoUnlockCallback(id, OnUnlock);
    }

    private void ShowIapPopUp()
    {
        Transform t = Instantiate(Resources.Load<Transform>("IapPopUp"));
        // Passes no unlock callback, unlike ShowVideoAlert.
        t.GetComponent<IapPopUp>().shopType = iapShopType;
        t.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        t.localScale = Vector3.one;
        t.localPosition = Vector3.zero;
        if (isSmallGame)
        {
            Canvas canvas = t.GetComponent<Canvas>();
            if (canvas != null)
            {
                canvas.sortingLayerName = "Bear";
                canvas.sortingOrder = 61;
            }
        }
    }

    private void OnUnlock()
    {
        Unlock();
        AudioManager.Instance.PlaySoundEffect("UI/KeyUnlock", 1, 0, true);
        Transform t = Instantiate(Resources.Load<Transform>("IconParticle"));
        t.transform.SetParent(transform);
        t.transform.localScale = Vector3.one;
        t.transform.localPosition = Vector3.zero;
        // The particle effect removes itself after 3 seconds.
        Destroy(t.gameObject, 3);
        Sequence sequence1 = DOTween.Sequence();
        // DOScale with a float sets all three axes, and the target values are read when the
        // sequence is built. With a scale of 1, the icon grows to 1.2 over 0.2 s and then returns
        // to 1.
        sequence1.Append(transform.DOScale(transform.localScale.x + 0.2f, 0.2f));
        sequence1.Append(transform.DOScale(transform.localScale.x, 0.2f));
        sequence1.Play();
    }

    /// <summary>
    /// UI图标解锁
    /// </summary>
    public void Unlock()
    {
        // Stores the current time under the icon id, which starts the 24-hour window checked in
        // Start; an empty id stores nothing.
        UnlockManager.instance.SaveSideIconUnlockByUi(this);
        if (m_lockSpr)
        {
            Destroy(m_lockSpr.gameObject);
        }
        m_lockSpr = null;
        if (isSpriteDrag)
        {
            gameObject.layer = LayerMask.NameToLayer("Default");
            if (onClickEvent != null)
            {
                onClickEvent.Invoke();
            }
        }
    }
}
