/*
 * Drags a tool over bubbles owned by a SpriteAddBubbleTool and shrinks each bubble near any of its
 * trigger points until it is destroyed. Assigning bubbleTool arms the tool: it takes the bubble
 * list and the maximum count and enables dragging. Each drag step runs RemoveBubble once per
 * trigger transform, reports the removed share through onProgress, and calls Over once the list is
 * empty. Over either sends the tool back itself or hands the tool's transform to the OnAllOver
 * subscribers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteRemoveBubbleTool : MonoBehaviour
{
    public Sprite used;

    public ParticleSystem dragParticle;
    SpriteAddBubbleTool _bubbleTool;
    /// <summary>
    /// The setter may run before Start, so it fetches the SpriteDrag when still missing. It also
    /// clears m_isOver and replaces both the bubble list and the maximum used for progress.
    /// </summary>
    public SpriteAddBubbleTool bubbleTool
    {
        get { return _bubbleTool; }
        set
        {
            _bubbleTool = value;
            m_isOver = false;
            if (m_drag == null)
                m_drag = GetComponent<SpriteDrag>();
            m_drag.canDrag = true;
            _bubble = _bubbleTool.bubbles;
            _maxCount = _bubbleTool.maxCount;
        }
    }

    public Action onComplete;
    public Action<float> onProgress;

    public GameObject tip;
    public GameObject draggingTip;
    public float triggerRadius=0.5f;
    /// <summary>
    /// World positions where bubbles are shrunk on each drag step; every entry is read, so none may
    /// be null.
    /// </summary>
    public List<Transform> TriggerPos;

    /// <summary>
    /// When any handler is attached, Over passes it this tool's transform instead of tweening the
    /// tool back.
    /// </summary>
    public event Action<Transform> OnAllOver;

    protected SpriteDrag m_drag;
    private int m_count;
    private List<Transform> _bubble;
    /// <summary>
    /// Denominator for progress; replaced by the bubble tool's maxCount when bubbleTool is set.
    /// </summary>
    public int _maxCount=30;
    private bool m_isOver;
    private Sprite m_default;
    private SpriteRenderer m_render;

    [Header("Sound Effect")]
    public string startDragSoundPath;
    public string dragingToolSoundPath;
    public string startDragSoundTipPath;

    void Start()
    {
        m_drag = GetComponent<SpriteDrag>();
        m_drag.OnTweenBackAction += OnTweenBackAction;
        m_drag.OnDragAction += OnDragAction;
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;
        if (m_drag.dragTarget)
        {
            m_render = m_drag.dragTarget.GetComponent<SpriteRenderer>();
        }
        else
        {
            m_render = transform.GetComponent<SpriteRenderer>();
        }
        m_default = m_render.sprite;
    }

    private void OnTweenBackAction(SpriteDrag obj)
    {
        if (m_isOver)
        {
        }

        m_render.sprite = m_default;
    }

    protected virtual void OnDragAction(SpriteDrag obj)
    {
        var localPos = obj.dragTarget.localPosition;
        obj.dragTarget.localPosition = localPos;
        for (int i = 0, count = TriggerPos.Count; i < count; i++)
        {
            var pos = TriggerPos[i];
            RemoveBubble(pos.position, triggerRadius);
        }
        if (onProgress != null)
        {
            Debug.LogError("max"+_maxCount+"      cur"+_bubble.Count);
            // Progress is the share of the maximum that is gone: with a maximum of 30 and 12
            // bubbles left it is 0.6.
            onProgress((_maxCount - _bubble.Count)*1f / _maxCount); 
        }

        if (_bubble.Count == 0)
        {
            Over();
        }

    }

    /// <summary>
    /// Each call shrinks every bubble in range of pos by 0.01 on x and y. A bubble starting at
    /// scale 1 needs about 70 calls before its x scale is at or below 0.3 and it is destroyed.
    /// Entries that are already null are also gathered for removal.
    /// </summary>
    private void RemoveBubble(Vector3 pos, float radius)
    {
        var itemsToRemove = new List<int>();
        for (int i = 0; i < _bubble.Count; i++)
        {
            if (_bubble[i] != null)
            {
                var dis = _bubble[i].position - pos;
                if (dis.sqrMagnitude < radius)
                {
                    var scale = _bubble[i].localScale;
                    scale.x -= 0.01f;
                    scale.y -= 0.01f;
                    _bubble[i].localScale = scale;
                    if (scale.x <= 0.3f)
                    {
                        itemsToRemove.Add(i);
                        Destroy(_bubble[i].gameObject);
                    }
                }
            }
            else
            {
                itemsToRemove.Add(i);
            }
        }
        // Only entries that compare equal to null at this point are taken out. Unity's Destroy
        // takes effect after the current frame, so a bubble destroyed above leaves the list on a
        // later call.
        for (int i = 0; i < itemsToRemove.Count; i++)
        {
            if (itemsToRemove[i] < _bubble.Count&&_bubble[itemsToRemove[i]]==null)
            {
                _bubble.RemoveAt(itemsToRemove[i]);
            }
        }
    }

    /// <summary>
    /// Ends the task: stops the looping drag sound, turns dragging off and sets m_isOver, all
    /// before the tool goes back or the OnAllOver handlers run.
    /// </summary>
    protected void Over()
    {
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }
        m_drag.canDrag = false;
        m_isOver = true;
        if (OnAllOver == null)
            m_drag.BackPosition();
        if (dragParticle)
        {
            dragParticle.Stop();
        }
        if (tip)
        {
            tip.SetActive(false);
        }

        if (draggingTip)
        {
            draggingTip.SetActive(false);
        }

        if (OnAllOver != null)
        {
            OnAllOver(gameObject.transform);
        }

    }

    /// <summary>
    /// Swaps in the used sprite, hides the tip, shows the dragging tip, starts the particle and
    /// plays the start sounds; the drag sound loops until end drag or Over stops it.
    /// </summary>
    protected virtual void OnBeginDragAction(SpriteDrag drag)
    {
        if (used)
        {
            m_render.sprite = used;
        }
        if (tip)
        {
            tip.SetActive(false);
        }

        if (draggingTip)
        {
            draggingTip.SetActive(true);
        }

        if (dragParticle)
        {
            dragParticle.Play();
        }

        if (!string.IsNullOrEmpty(startDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(startDragSoundPath, 1, 0, true);
        }
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1, true, false, true);
        }
        if (!string.IsNullOrEmpty(startDragSoundTipPath))
        {
            AudioManager.Instance.PlayMusic(startDragSoundTipPath, 1, false, false, true);
        }
    }

    /// <summary>
    /// Stops the drag sound, particle and dragging tip but keeps the used sprite, which only
    /// OnTweenBackAction restores.
    /// </summary>
    protected virtual void OnEndDragAction(SpriteDrag drag)
    {
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }
        if (draggingTip)
        {
            draggingTip.SetActive(false);
        }

        if (dragParticle)
        {
            dragParticle.Stop();
        }

    }

}
