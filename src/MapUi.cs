/*
 * Drives a collapsible map menu: the menu button fans a set of buttons out from its own position
 * to their editor-placed spots with DOTween, and pulls them back again. Start records each
 * button's designed anchored position, stacks the buttons on the menu button and disables their
 * Button components. OnMenuClick toggles between ShowBtn and HideBtn through m_isShow, and both of
 * those kill running tweens before animating. The "audio" PlayerPrefs key is read by MusicShow to
 * pick which of the two music buttons is active, and is written by the music handlers. The click
 * handlers open popups or confirm dialogs under the object tagged Canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MapUi : MonoBehaviour {

    public RectTransform btnShop;
    public RectTransform btnMusic;
    public RectTransform btnRateus;
    public RectTransform btnMenu;
    public RectTransform btnHome;
    public RectTransform btnMusicOff;
    public RectTransform btnReset;
    public RectTransform btnMoreGame;

    /// <summary>
    /// Designed positions captured in Start. m_posMenu is the collapse point, and m_posMusic is
    /// both btnMusicOff's expanded target and btnMoreGame's collapsed spot.
    /// </summary>
    private Vector2 m_posShop;
    private Vector2 m_posMusic;
    private Vector2 m_posRateus;
    private Vector2 m_posReset;
    private Vector2 m_posHome;
    private Vector2 m_posMenu;
    private Vector2 m_posMoreGame;

    /// <summary>
    /// m_isShow records whether the menu is expanded, and m_isMusicOn caches the "audio" preference
    /// as last read or written.
    /// </summary>
    private bool m_isShow;
    private bool m_canClick = true;
    private bool m_isMusicOn;
    void Start () {
        m_posShop = btnShop.anchoredPosition;
        m_posMusic = btnMusic.anchoredPosition;
        m_posRateus = btnRateus.anchoredPosition;
        m_posHome = btnHome.anchoredPosition;
        m_posMenu = btnMenu.anchoredPosition;
        m_posReset = btnReset.anchoredPosition;
        m_posMoreGame = btnMoreGame.anchoredPosition;

        // Positions must be read above before this stacking; otherwise every expanded target would
        // equal the menu point. btnMusicOff has no captured position of its own.
        btnShop.anchoredPosition = m_posMenu;
        btnMusic.anchoredPosition = m_posMenu;
        btnMusicOff.anchoredPosition = m_posMenu;
        btnRateus.anchoredPosition = m_posMenu;
        btnHome.anchoredPosition = m_posMenu;
        btnReset.anchoredPosition = m_posMenu;
        // btnMoreGame rests on the music slot rather than the menu point and is not disabled here,
        // so it stays interactive while collapsed.
        btnMoreGame.anchoredPosition = m_posMusic;

        SetEnabled(btnShop.transform, false);
        SetEnabled(btnMusic.transform, false);
        SetEnabled(btnRateus.transform, false);
        SetEnabled(btnHome.transform, false);
        SetEnabled(btnReset.transform, false);
    }

    public void ShowBtn(float Speed)
    {
        // Killing tweens first lets a show interrupt a half-finished hide; otherwise the hide's
        // OnComplete would later deactivate and disable buttons that had just been shown.
        btnShop.DOKill();
        btnMusic.DOKill();
        btnMusicOff.DOKill();
        btnRateus.DOKill();
        btnHome.DOKill();
        btnReset.DOKill();
        btnMoreGame.DOKill();

        // Only one music button is made active, but both still tween to m_posMusic.
        MusicShow();
        btnShop.gameObject.SetActive(true);
        btnRateus.gameObject.SetActive(true);
        btnHome.gameObject.SetActive(true);
        btnReset.gameObject.SetActive(true);

        // Each button becomes clickable only when its tween completes, so taps during the OutBack
        // flight, 0.5 s from OnMenuClick, are ignored.
        btnShop.DOAnchorPos(m_posShop, Speed).SetEase(Ease.OutBack).OnComplete(() =>
        {
            SetEnabled(btnShop.transform, true);

        });
        btnMusic.DOAnchorPos(m_posMusic, Speed).SetEase(Ease.OutBack).OnComplete(() =>
        {
            SetEnabled(btnMusic.transform, true);

        });
        btnMusicOff.DOAnchorPos(m_posMusic, Speed).SetEase(Ease.OutBack).OnComplete(() =>
        {
            SetEnabled(btnMusicOff.transform, true);

        });
        btnRateus.DOAnchorPos(m_posRateus, Speed).SetEase(Ease.OutBack).OnComplete(() =>
        {
            SetEnabled(btnRateus.transform, true);

        });
        btnHome.DOAnchorPos(m_posHome, Speed).SetEase(Ease.OutBack).OnComplete(() =>
        {
            SetEnabled(btnHome.transform, true);

        });
        btnReset.DOAnchorPos(m_posReset, Speed).SetEase(Ease.OutBack).OnComplete(() =>
        {
            SetEnabled(btnReset.transform, true);

        });
        // No OnComplete is needed because btnMoreGame's Button is not toggled anywhere in this
        // class.
        btnMoreGame.DOAnchorPos(m_posMoreGame, Speed).SetEase(Ease.OutBack);
    }

    public void HideBtn(float Speed)
    {
        btnShop.DOKill();
        btnMusic.DOKill();
        btnMusicOff.DOKill();
        btnRateus.DOKill();
        btnHome.DOKill();
        btnReset.DOKill();
        btnMoreGame.DOKill();

        // After arriving at the menu point, each button is deactivated and disabled. No ease is
        // set, so DOTween's default ease applies.
        btnShop.DOAnchorPos(m_posMenu, Speed).OnComplete(() => {
            btnShop.gameObject.SetActive(false);
            SetEnabled(btnShop.transform, false);
        });
        btnMusic.DOAnchorPos(m_posMenu, Speed).OnComplete(()=> {
            btnMusic.gameObject.SetActive(false);
            SetEnabled(btnMusic.transform, false);
        });
        btnMusicOff.DOAnchorPos(m_posMenu, Speed).OnComplete(() => {
            btnMusicOff.gameObject.SetActive(false);
            SetEnabled(btnMusicOff.transform, false);
        });
        btnRateus.DOAnchorPos(m_posMenu, Speed).OnComplete(() => {
            btnRateus.gameObject.SetActive(false);
            SetEnabled(btnRateus.transform, false);
        });
        btnHome.DOAnchorPos(m_posMenu, Speed).OnComplete(() => {
            btnHome.gameObject.SetActive(false);
            SetEnabled(btnHome.transform, false);
        });
        btnReset.DOAnchorPos(m_posMenu, Speed).OnComplete(() => {
            btnReset.gameObject.SetActive(false);
            SetEnabled(btnReset.transform, false);
        });

        btnMoreGame.DOAnchorPos(m_posMusic, Speed);
    }
    /// <summary>
    /// Only the Button component is toggled, so the graphic stays visible. A transform without a
    /// Button is left unchanged.
    /// </summary>
    public void SetEnabled(Transform trans, bool flag = false)
    {
        if (trans.GetComponent<Button>() != null)
        {
            trans.GetComponent<Button>().enabled = flag;
        }
    }
    public void MusicShow()
    {
        // A missing "audio" key reads as 1, so sound counts as on; any stored value other than 1
        // counts as off.
        m_isMusicOn = PlayerPrefs.GetInt("audio", 1) == 1;
        if (m_isMusicOn)
        {
            btnMusicOff.gameObject.SetActive(false);
            btnMusic.gameObject.SetActive(true);
        }
        else
        {
            btnMusicOff.gameObject.SetActive(true);
            btnMusic.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Here flag true means mute: it stores 0 and sets volume 0, the reverse of m_isMusicOn.
    /// </summary>
    private void OnAudioChange(bool flag)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button36");
        PlayerPrefs.SetInt("audio", flag ? 0 : 1);
        AudioListener.volume = flag ? 0 : 1;
        PlayerPrefs.Save();
    }
    public void OnMenuClick()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button36");
        // The flag flips immediately rather than on tween completion, so rapid clicks alternate
        // show and hide, each killing the previous tweens.
        if (!m_isShow) {
            ShowBtn(0.5f);
            m_isShow = true;
        } else {
            HideBtn(0.5f);
            m_isShow = false;
        }
        // The menu button squashes and stretches: it scales to (1.05, 0.95), then (0.95, 1.05),
        // then back to 1, over 0.5 s in total.
        float scale = 1;
        var seq = DOTween.Sequence();
        seq.Append(btnMenu.transform.DOScale(new Vector3(scale + 0.05f, scale - 0.05f, 1), 0.15f));
        seq.Append(btnMenu.transform.DOScale(new Vector3(scale - 0.05f, scale + 0.05f, 1), 0.2f));
        seq.Append(btnMenu.transform.DOScale(new Vector3(scale, scale, 1), 0.15f));
        seq.Play();
    }

    public void OnShopClick()
    {
        // m_canClick is cleared and restored within this one synchronous call, so the guard only
        // covers re-entry during the method itself.
        if (!m_canClick)
            return;
        m_canClick = false;
        Messenger.DispatchEvent("MAP_WINDOW_OPEN");
        AudioManager.Instance.PlaySoundEffect("UI/button36");

        // The prefab is loaded from Resources, parented under the object tagged "Canvas", and
        // reset to unit scale at the parent's origin.
        Transform trans = Instantiate(Resources.Load<Transform>("IapPopUp"));
        trans.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        trans.localScale = Vector3.one;
        trans.localPosition = Vector3.zero;
        m_canClick = true;
    }

    public void OnRateusClick()
    {
        if (!m_canClick)
            return;
        m_canClick = false;
        Messenger.DispatchEvent("MAP_WINDOW_OPEN");
        AudioManager.Instance.PlaySoundEffect("UI/button36");
        RateUsPopUp popUp = Instantiate(Resources.Load<RateUsPopUp>("RateUsPopUp"));
        popUp.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        popUp.transform.localScale = Vector3.one;
        popUp.transform.localPosition = Vector3.zero;
        m_canClick = true;
    }

    public void OnMusicClick()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button36");
        // Stores 1 for on, the same encoding MusicShow reads; MusicShow then re-reads the
        // preference to swap the visible music button.
        m_isMusicOn = !m_isMusicOn;
        PlayerPrefs.SetInt("audio", m_isMusicOn ? 1 : 0);
        AudioListener.volume = m_isMusicOn ? 1 : 0;
        PlayerPrefs.Save();
        MusicShow();
    }


    public void OnHomeClick()
    {
        if (!m_canClick)
            return;
        m_canClick = false;
        Messenger.DispatchEvent("MAP_WINDOW_OPEN");
        AudioManager.Instance.PlaySoundEffect("UI/button36");
        BackMapAlertPopController alert = BackMapAlertPopController.CreateAlert();
        alert.OnChangeWord(false);
        // The guard is released before the dialog appears, so further clicks are not blocked while
        // the alert is open.
        m_canClick = true;
        alert.Show((flag)=> {
            if (flag)
            {
                // Only a confirmed answer sets "candyAd" to 1 and creates a Loading object aimed
                // at "HomePage"; declining leaves everything as it was.
                PlayerPrefs.SetInt("candyAd", 1);
                Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
                loading.nextScene = "HomePage";
            }
        });
    }

    public void OnResetClick()
    {
        if (!m_canClick)
            return;
        m_canClick = false;
        Messenger.DispatchEvent("MAP_WINDOW_OPEN");
        AudioManager.Instance.PlaySoundEffect("UI/button36");
        ConfirmPopUpController alert = ConfirmPopUpController.CreateAlert();
        // As in OnHomeClick, the guard is released before the dialog is shown.
        m_canClick = true;
        alert.Show("Are you sure you want to reset this game?", (flag)=> {
            if (flag)
            {
                // Map unlock progress is reset first, then GameManager state, before loading
                // returns to HomePage.
                UnlockManager.instance.ResetMapLevel();
                GameManager.Instance.ResetAll();
                Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
                loading.nextScene = "HomePage";
            }
        });
    }
}
