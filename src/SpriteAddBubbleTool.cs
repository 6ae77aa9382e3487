/*
 * Grows a field of bubble sprites under a dragged tool wherever it passes over one of its target
 * colliders. A SpriteDrag on the same object drives the class through begin, end and tween-back
 * callbacks and through hover calls. The hover calls work only while a drag has the target
 * colliders switched on. Each qualifying hover step hands the drag point to AddBubble, which
 * applies a spacing rule and a count cap, then places a randomly chosen, scaled and offset prefab.
 * It raises onCountChange on every add and onComplete once the cap is reached.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;

public class SpriteAddBubbleTool : MonoBehaviour
{
    /// <summary>
    /// Put on the drag target's renderer while dragging; the sprite found there at Start is put
    /// back on drop.
    /// </summary>
    public Sprite usedSprite;
    public GameObject shadow;
    protected SpriteDrag m_drag;

    /// <summary>
    /// Target areas for bubbling. They are switched off at Start and after every drop and on only
    /// at drag start, so hovers over them can only happen mid-drag.
    /// </summary>
    public Collider2D[] cols;
    [SerializeField]
    protected UnityEvent m_onHover = new UnityEvent();
    public UnityEvent onHover { get { return m_onHover; } }
    [SerializeField]
    protected UnityEvent m_onBeginDrag = new UnityEvent();
    public UnityEvent onBeginDrag { get { return m_onBeginDrag; } }
    [SerializeField]
    protected UnityEvent m_onEndDrag = new UnityEvent();
    public UnityEvent onEndDrag { get { return m_onEndDrag; } }
    [SerializeField]
    protected UnityEvent m_onCountChange = new UnityEvent();
    public UnityEvent onCountChange { get { return m_onCountChange; } }
    [SerializeField]
    protected UnityEvent m_onComplete = new UnityEvent();
    public UnityEvent onComplete { get { return m_onComplete; } }
    private Collider2D m_hoverCollider2D;
    public Collider2D hoverCollider2D { get { return m_hoverCollider2D; } }
    protected SpriteRenderer m_render;
    protected Sprite m_default;
    public Sprite defaultSprite { get { return m_default; } }

    //# sound effect
    public string beginDragSoundPath;
    public string draggingSoundPath;
    public string hoverSoundPath;
    public string startDragSoundTipPath;  //点击工具之后, 没有拖动之前的提示音效

    public ParticleSystem dragingParticle;
    public Transform tips, draggingTips;

    [Header("[是否使用碰撞触发对象作为父节点]")]
    public bool UseTriggerColliderAsParent;
    public Transform[] bubblePrefabs;
    public Transform bubbleContainer;
    /// <summary>
    /// Raised with each added bubble but kept apart from the list, so it can drift from
    /// currentCount if either is changed from outside.
    /// </summary>
    public int curCount;

    #region bubble setting
    [Header("Bubble Setting")]
    public float movingCheck = 0.02f;
    /// <summary>
    /// Used twice: no bubble is added within this distance of an existing one, and it is also the
    /// smallest random offset per axis.
    /// </summary>
    public float minDistance = 0.3f;
    public float maxDistance = 0.7f;
    public float minBubbleScale = 1f;
    public float maxBubbleScale = 1.2f;

    public int maxCount = 50;
    List<Transform> m_Bubbles = new List<Transform>();
    public List<Transform> bubbles { get { return m_Bubbles; } }
    public int currentCount { get { return m_Bubbles.Count; } }
    /// <summary>
    /// Fraction of the cap reached, e.g. 25 bubbles with maxCount 50 gives 0.5.
    /// </summary>
    public float progress { get { return (1f * m_Bubbles.Count) / maxCount; } }
    #endregion

    // Use this for initialization
    protected virtual void Start()
    {
        foreach (var col in cols)
        {
            col.enabled = false;
        }
        m_drag = GetComponent<SpriteDrag>();
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;
        m_drag.sendHoverEvent = true;
        // These strings match the names of the two OnToolHover overloads and OnToolHoverOut below,
        // so a rename must change both.
        m_drag.onHoverMethodName = "OnToolHover";
        m_drag.onHoverOutMethodName = "OnToolHoverOut";
        m_drag.OnTweenBackAction += OnTweenBackAction;
        // Falls back to this object so that m_render and the hover position below always have a
        // transform to read.
        if (m_drag.dragTarget == null)
        {
            m_drag.dragTarget = m_drag.transform;
        }
        m_render = m_drag.dragTarget.GetComponent<SpriteRenderer>();
        if (m_render)
        {
            m_default = m_render.sprite;
        }
    }

    /// <summary>
    /// The shadow hidden at drag start comes back here, when the tool has returned, not at the drop
    /// itself.
    /// </summary>
    protected virtual void OnTweenBackAction(SpriteDrag obj)
    {
        if (draggingTips)
        {
            draggingTips.gameObject.SetActive(false);
        }
        if (shadow)
        {
            shadow.SetActive(true);
        }
    }
    protected virtual void OnToolHover(GameObject target)
    {
        //do nothing!
    }
    Vector2 m_dragPos;
    /// <summary>
    /// Only the first collider in the array is checked against cols, so the array must hold at
    /// least one entry.
    /// </summary>
    protected virtual void OnToolHover(Collider2D[] hoverObjs)
    {
        var hover = hoverObjs[0];
        foreach (var col in cols)
        {
            if (col && col.gameObject == hover.gameObject)
            {
                if (!string.IsNullOrEmpty(hoverSoundPath))
                {
                    AudioManager.Instance.PlayMusic(hoverSoundPath);
                }

                m_hoverCollider2D = hover;
                m_onHover.Invoke();
                var pos = m_drag.dragTarget.position;
                // m_dragPos starts at the origin and is overwritten on every matching call, so
                // movement is measured per call: with movingCheck 0.02, a step of 0.03 tries a
                // bubble but a step of 0.01 does not, and a tool crawling under 0.02 per call
                // never adds one.
                if (Vector2.Distance(pos, m_dragPos) > movingCheck)
                {
                    // The matched collider's transform is passed as the possible parent for
                    // UseTriggerColliderAsParent.
                    AddBubble(m_drag.dragTarget.position, col.transform);
                }
                m_dragPos = pos;
                break;
            }
        }
    }

    /// <summary>
    /// Adds at most one bubble per call and does nothing once maxCount is reached or the spot is
    /// crowded.
    /// </summary>
    void AddBubble(Vector3 worldPos, Transform parent)
    {
        if (m_Bubbles.Count >= maxCount)
        {
            return;
        }
        //check dis!!
        for (int i = 0; i < m_Bubbles.Count; i++)
        {
            var bb = m_Bubbles[i];
            if (!bb)
            {
                continue;
            }
            var dis = Vector2.Distance(bb.position, worldPos);
            if (dis <= minDistance)
            {
                return;
            }
        }
        //instnatiate  
        var prefab = bubblePrefabs[Random.Range(0, bubblePrefabs.Length)];
        // Names come from a static counter shared by every instance of this tool, so they stay
        // unique across tools but are not reset per tool.
        var bubble = GameObject.Instantiate<Transform>(prefab);
        bubble.name = (nextBubbleNumber++).ToString();
        if (UseTriggerColliderAsParent)
        {
            bubble.SetParent(parent);
        }
        else
        {
            bubble.SetParent(bubbleContainer);
        }
        // Random.Range on floats may return either bound, so the final scale is between 1 and 1.2
        // times the prefab's own scale by default. It is reached over a quarter-second tween
        // rather than at once.
        var destScale = prefab.localScale * Random.Range(minBubbleScale, maxBubbleScale);
        bubble.DOScale(destScale, 0.25f);
        // The world position is set after parenting, then the local z is cleared, so the bubble
        // lies flat in its parent's plane whatever the parent's depth.
        bubble.position = worldPos;
        //fixed z 
        var localPos = bubble.localPosition;
        localPos.z = 0;
        // Each axis of the offset points either way with even odds.
        var flagX = Random.value > 0.5f ? 1 : -1;
        var flagY = Random.value > 0.5f ? 1 : -1;
        // Each axis is pushed between minDistance and maxDistance away, in a random direction. For
        // example, 0.5 with flagX -1 moves it 0.5 left. Z steps by -0.001 per existing bubble, so
        // the eleventh sits at -0.01, ahead of earlier ones on the z axis.
        localPos += new Vector3(Random.Range(minDistance, maxDistance) * flagX, Random.Range(minDistance, maxDistance) * flagY, -m_Bubbles.Count * 0.001f);
        bubble.localPosition = localPos;

        m_Bubbles.Add(bubble);
        curCount++;


        m_onCountChange.Invoke();
        // After the add that reaches the cap, later calls return at the top, so this fires once
        // unless the public list is shrunk.
        if (m_Bubbles.Count >= maxCount)
        {
            m_onComplete.Invoke();
        }
    }
    /// <summary>
    /// Static, so numbering continues across scene loads and across all instances.
    /// </summary>
    static int nextBubbleNumber = 1;
    protected virtual void OnToolHoverOut()
    {
        if (!string.IsNullOrEmpty(hoverSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(hoverSoundPath);
        }
        m_hoverCollider2D = null;
    }

    protected virtual void OnBeginDragAction(SpriteDrag drag)
    {
        if (dragingParticle)
        {
            dragingParticle.Play();
        }
        if (draggingTips)
        {
            draggingTips.gameObject.SetActive(true);
        }
        if (tips)
        {
            tips.gameObject.SetActive(false);
        }
        if (!string.IsNullOrEmpty(beginDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(beginDragSoundPath, 1f);
        }
        if (!string.IsNullOrEmpty(draggingSoundPath))
        {
            //播放循环音效
            AudioManager.Instance.PlayMusic(draggingSoundPath);
        }
        if (!string.IsNullOrEmpty(startDragSoundTipPath))
        {
            AudioManager.Instance.PlayMusic(startDragSoundTipPath, 1f, false, false, true);
        }

        foreach (var col in cols)
        {
            if (col)
            {
                col.enabled = true;
            }
        }
        if (shadow)
        {
            shadow.SetActive(false);
        }
        if (m_render && usedSprite)
        {
            m_render.sprite = usedSprite;
        }
        m_onBeginDrag.Invoke();
    }
    /// <summary>
    /// Also run from OnDisable with a null drag, so every cleanup step must work without a drag.
    /// </summary>
    protected virtual void OnEndDragAction(SpriteDrag drag)
    {
        if (dragingParticle)
        {
            dragingParticle.Stop();
        }
        if (draggingTips)
        {
            draggingTips.gameObject.SetActive(false);
        }
        if (!string.IsNullOrEmpty(hoverSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(hoverSoundPath);
        }
        if (!string.IsNullOrEmpty(draggingSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(draggingSoundPath);
        }

        // Switching the colliders off stops further hovers from adding bubbles after the drop.
        foreach (var col in cols)
        {
            if (col)
            {
                col.enabled = false;
            }
        }
        // Stops the hover sound and clears the hover collider, which also covers a drop made while
        // still over a target.
        OnToolHoverOut();
        if (m_render)
        {
            m_render.sprite = m_default;
        }
        m_hoverCollider2D = null;
        // Listeners hear only real drops; the null call from OnDisable does the cleanup silently.
        if (drag)
        {
            m_onEndDrag.Invoke();
        }
    }

    private void OnDisable()
    {
        OnEndDragAction(null);
    }
}
