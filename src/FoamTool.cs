/*
 * Implements a tool that is selected by a click and then paints foam through a pointer drag it
 * polls in Update. While it is the shared BaseTool.currentTool, a press that moves more than 10
 * pixels starts a drag. During the drag the hand image follows the pointer and AddFoam spawns one
 * foam per nearby grid point from checkData. foamsDictionary maps each filled point to its foam,
 * which keeps a point from being filled twice. Foam taken out by RemoveFoam or ResetStatus shrinks
 * and is destroyed by its own tween.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FoamTool : BaseTool
{
    [Space]
    [Header("Foam Tool Setting")]
    public ScribbleCheckData checkData;
    public Image hand;
    public Transform foamPrefab;
    public Transform foamAddContainer;
    [Header("Random Offset/Scale")]
    public float randomOffset = 0.25f;
    public float randomScale = 0.5f;

    [Header("Sound Effect")]
    public AudioClip addFoamSound;
    public AudioClip removeFoamSound;
    public string addFoamSoundPath;
    public string removeFoamSoundPath;

    /// <summary>
    /// The hand's local position from Start, restored each time the tool is selected so the hand
    /// reappears at its resting spot.
    /// </summary>
    private Vector3 m_cacheHandPos;

    /// <summary>
    /// The same list object as checkData.checkPoints, not a copy. Its points are in
    /// foamAddContainer's local space, since AddFoam and RemoveFoam compare them to container-local
    /// positions.
    /// </summary>
    private List<Vector2> foamZonePoints;
    /// <summary>
    /// Keyed by the point's coordinates as text, x then a dash then y: point (1.5, -2) gives
    /// "1.5--2".
    /// </summary>
    private Dictionary<string, Transform> foamsDictionary;

    protected override void Start()
    {
        base.Start();

        m_cacheHandPos = hand.transform.localPosition;

        foamZonePoints = checkData.checkPoints;
        foamsDictionary = new Dictionary<string, Transform>();
    }

    protected override void OnClickTool()
    {
        base.OnClickTool();

        // A click on another tool first hides any other foam tool's hand. A click on the already
        // selected tool deselects it.
        if (this != currentTool)
        {
            DisableCurrentFoamTool();
            PlayRotateAnim();
            currentTool = this;

            hand.gameObject.SetActive(true);
            // Being the last sibling matters: Update moves the hand and adds foam only while the
            // hand is its parent's last child.
            hand.transform.SetAsLastSibling();
            hand.DOKill();
            hand.transform.localPosition = m_cacheHandPos;
            hand.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            hand.DOFade(1.0f, 0.5f);

            if (tool_used_sprite != null)
                tool_default_Image.sprite = tool_used_sprite;
        }
        else
        {
            DisableCurrentFoamTool();
        }
    }

    public static void DisableCurrentFoamTool()
    {
        // Static so any caller can deselect whichever foam tool is current. currentTool is cleared
        // right away while the hand finishes its 0.5 s fade and is then deactivated.
        if (BaseTool.currentTool != null &&
            BaseTool.currentTool is FoamTool)
        {
            BaseTool.currentTool.ResetAnim();

            FoamTool tool = BaseTool.currentTool as FoamTool;
            tool.hand.DOKill();
            tool.hand.DOFade(0, 0.5f).OnComplete(() =>
            {
                tool.hand.gameObject.SetActive(false);
            });
            BaseTool.currentTool = null;
            // A foam drag still in progress ends here, as a release would end it.
            if (tool.m_isMouseMoved)
            {
                AudioManager.Instance.StopMusicByGUID(tool.m_dragingToolSoundId);
                tool.m_dragingToolSoundId = null;
                tool.m_isMouseMoved = false;
                tool.m_OnToolEnd.Invoke();
            }

            if (tool.tool_used_sprite != null)
                tool.tool_default_Image.sprite = tool.m_tool_default_sprite;
        }
    }

    public override void ResetStatus()
    {
        ResetAnim();

        // Both the path-played and the clip-played drag loops are stopped, whichever one was
        // started.
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }
        if (dragingToolSound && !string.IsNullOrEmpty(m_dragingToolSoundId))
        {
            AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
        }

        tool_default_Image.sprite = m_tool_default_sprite;

        if (!keepStatus)
        {
            // Only foam still in the dictionary is shrunk: foam already removed is shrinking and
            // its own tween destroys it.
            foreach (var foam in foamsDictionary.Values)
            {
                RemoveFoamAnim(foam);
            }

            hand.DOKill();
            hand.DOFade(0.0f, 0.5f).OnComplete(() =>
            {
                hand.gameObject.SetActive(false);
            });

            if (BaseTool.currentTool != null &&
             BaseTool.currentTool is FoamTool)
            {
                BaseTool.currentTool = null;
            }

            // Forgetting the entries lets AddFoam fill every point again. The foam objects
            // themselves are destroyed by the shrink tweens started above.
            ClearFoamData();
        }
    }

    public override void InitStatus()
    {
    }

    public void AddFoam(Vector3 worldPos)
    {
        Vector2 pos = foamAddContainer.InverseTransformPoint(worldPos);
        for (int j = 0; j < foamZonePoints.Count; j++)
        {
            Vector2 point = foamZonePoints[j];
            string foamKey = point.x + "-" + point.y;
            // The match radius is 1% of the grid width in local units: gridSize.x 50 gives 0.5.
            // One call can fill several points if several lie that close.
            if (!foamsDictionary.ContainsKey(foamKey) && Vector2.Distance(pos, point) < checkData.gridSize.x * 0.01f)
            {
                Transform foam = Instantiate(foamPrefab);
                foam.parent = foamAddContainer;
                foam.localScale = Vector3.zero;
                // The parent is set first, so childCount already counts this foam. With no other
                // children, the first foam gets z -0.01 and the third -0.03, so each new one sits
                // lower in z than the ones before.
                foam.localPosition = new Vector3(point.x + Random.Range(-randomOffset, randomOffset),
                    point.y + Random.Range(-randomOffset, randomOffset), -foamAddContainer.childCount * 0.01f);
                // Grows from zero to a uniform scale of the prefab's x scale plus or minus up to
                // randomScale: prefab 1 and randomScale 0.5 give 0.5 to 1.5.
                foam.DOScale(foamPrefab.localScale.x + Random.Range(-randomScale, randomScale), 0.3f);
                foamsDictionary[foamKey] = foam;

                // The sound plays once per foam added, using the clip first and the path as
                // fallback.
                if (addFoamSound)
                {
                    AudioManager.Instance.PlaySoundEffect(addFoamSound);
                }
                else if (!string.IsNullOrEmpty(addFoamSoundPath))
                {
                    AudioManager.Instance.PlaySoundEffect(addFoamSoundPath);
                }
            }
        }
    }

    public void RemoveFoam(Vector3 worldPos, float radius)
    {
        Vector2 pos = foamAddContainer.InverseTransformPoint(worldPos);
        for (int j = 0; j < foamZonePoints.Count; j++)
        {
            Vector2 point = foamZonePoints[j];
            string foamKey = point.x + "-" + point.y;
            // radius is in foamAddContainer's local units, like the grid points.
            if (foamsDictionary.ContainsKey(foamKey) && Vector2.Distance(pos, point) < radius)
            {
                RemoveFoamAnim(foamsDictionary[foamKey]);
                // Removing the entry at once lets AddFoam refill this point while the old foam is
                // still shrinking.
                foamsDictionary.Remove(foamKey);
            }
        }


    }

    private void RemoveFoamAnim(Transform foam)
    {
        if (removeFoamSound)
        {
            AudioManager.Instance.PlaySoundEffect(removeFoamSound);
        }
        else if (!string.IsNullOrEmpty(removeFoamSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(removeFoamSoundPath);
        }
        foam.DOScale(0, 0.25f).OnComplete(() =>
        {
            Destroy(foam.gameObject);
        });
    }

    public void ClearFoamData()
    {
        // Only forgets which points hold foam; it destroys no objects.
        foamsDictionary.Clear();
    }

    /// <summary>
    /// True between a press that moved past 10 pixels and its release. It gates the start and end
    /// events so each drag raises one of each.
    /// </summary>
    private bool m_isMouseMoved;
    private Vector3 m_mousePressPos;
    void Update()
    {
        if (currentTool == this)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (!m_isMouseMoved)
                {
                    m_mousePressPos = Input.mousePosition;
                }
                // start sound
                if (startDragSound)
                {
                    AudioManager.Instance.PlaySoundEffect(startDragSound);
                }
                else if (!string.IsNullOrEmpty(startDragSoundPath))
                {
                    AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
                }
            }
            if (Input.GetMouseButton(0))
            {
                if (!m_isMouseMoved && Vector3.Distance(Input.mousePosition, m_mousePressPos) > 10.0f)
                {
                    m_isMouseMoved = true;
                    m_OnToolStart.Invoke();
                    // loop sound
                    if (dragingToolSound)
                    {
                        // The returned id is kept so a release, DisableCurrentFoamTool or
                        // ResetStatus can stop this loop.
                        m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSound);
                    }
                    else if (!string.IsNullOrEmpty(dragingToolSoundPath))
                    {
                        m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSoundPath);
                    }
                }
                if (m_isMouseMoved)
                {
                    Vector2 pos;
                    // When the hand's parent rect takes the pointer, foam goes where the hand is.
                    // Without a hand, or when the mapping fails, foam goes to the camera's world
                    // point for the pointer.
                    if (hand && RectTransformUtility.ScreenPointToLocalPointInRectangle(hand.transform.parent as RectTransform, Input.mousePosition, Camera.main, out pos))
                    {
                        // If another UI element has been moved above the hand, the drag adds no
                        // foam.
                        if (hand.transform.GetSiblingIndex() == hand.transform.parent.childCount - 1)
                        {
                            hand.rectTransform.anchoredPosition = pos;
                            AddFoam(hand.transform.position);
                        }
                    }
                    else
                    {
                        AddFoam(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                    }
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                // A tap that never passed 10 pixels started no drag, so it raises neither event.
                if (m_isMouseMoved)
                {
                    // soumd
                    if (endDragSound)
                    {
                        AudioManager.Instance.PlaySoundEffect(endDragSound);
                    } else if (!string.IsNullOrEmpty(endDragSoundPath))
                    {
                        AudioManager.Instance.PlaySoundEffect(endDragSoundPath);
                    }

                    if (!string.IsNullOrEmpty(m_dragingToolSoundId))
                    {
                        AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
                        m_dragingToolSoundId = null;
                    }
                    m_isMouseMoved = false;
                    m_OnToolEnd.Invoke();
                }
            }
        }
    }
}
