/*
 * Lets the player drag a tool over a set of check points, spawning a foam sprite at each point the
 * tool comes near, and removes foam again when RemoveFoam is called with a position and radius.
 * Init takes the check points from a ScribbleCheckData, and the SpriteDrag events drive the rest.
 * Begin drag swaps in the used sprite and starts sounds, each drag step calls AddFoam at the
 * trigger or target position, and end drag restores the sprite. Adding and removing share one
 * dictionary keyed by point coordinates, so each point holds at most one foam. Once the filled
 * share reaches addFoamCompleteRate, dragging is disabled, the tool tweens back, and onComplete
 * fires when that tween ends.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SpriteFoamTool : MonoBehaviour
{
    public Sprite used;

    public Transform foamPrefab;
    public Transform foamAddContainer;

    public ScribbleCheckData checkData;

    public Action onComplete;
    public Action<float> onProgress;

    public GameObject tip;
    public GameObject draggingTip;

    /// <summary>
    /// Each foam is placed up to randomOffset away from its check point on each local axis, and
    /// scaled up to randomScale above or below the prefab's x scale.
    /// </summary>
    public float randomOffset = 0.25f,
        randomScale = 0.5f;

    /// <summary>
    /// Share of check points that must hold foam before adding counts as finished; with 0.9 and 50
    /// points that is 45 foams.
    /// </summary>
    [Range(0, 1)]
    public float addFoamCompleteRate = 0.9f;

    [Header("Sound Effect")]
    public string addFoamSoundPath;
    public string removeFoamSoundPath;
    public string startDragSoundPath;
    public string dragingToolSoundPath;
    public string startDragSoundTipPath;

    /// <summary>
    /// Check point positions in foamAddContainer's local space, read from the check data by Init.
    /// </summary>
    private List<Vector2> foamZonePoints;
    /// <summary>
    /// Foam per check point, keyed by the point's "x-y" text; a point counts as filled exactly when
    /// its key is present.
    /// </summary>
    private Dictionary<string, Transform> foamsDictionary;
    /// <summary>
    /// Set once the add-foam target is met: it stops any further foam from being added and lets the
    /// tween back fire onComplete. Init clears it.
    /// </summary>
    bool m_isOver;
    private ScribbleCheckData m_checkData;
    private SpriteDrag m_drag;
    private Sprite m_default;
    private SpriteRenderer m_render;

    void Start()
    {
        m_drag = GetComponent<SpriteDrag>();
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnDragAction += OnDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;
        m_drag.OnTweenBackAction += OnTweenBackAction;

        if (m_drag.dragTarget)
        {
            m_render = m_drag.dragTarget.GetComponent<SpriteRenderer>();
        }
        else
        {
            m_render = transform.GetComponent<SpriteRenderer>();
        }
        // The sprite shown before dragging, restored on end drag, on completion and on tween back.
        m_default = m_render.sprite;
        // Without assigned check data, Init must be called from elsewhere before the first drag,
        // since AddFoam reads the point list and dictionary that Init creates.
        if (checkData)
            Init(checkData);
    }

    /// <summary>
    /// onComplete waits for the tool's tween back to finish, so it runs only for the return started
    /// at completion; other returns just restore the sprite.
    /// </summary>
    private void OnTweenBackAction(SpriteDrag obj)
    {
        if (m_isOver && onComplete != null)
        {
            onComplete();
        }

        m_render.sprite = m_default;
    }

    /// <summary>
    /// Resets the tool for a new set of check points. A fresh dictionary drops track of earlier
    /// foams without destroying them, and dragging is enabled again. It uses m_drag, so it must run
    /// after Start.
    /// </summary>
    public void Init(ScribbleCheckData data)
    {
        m_checkData = data;
        foamZonePoints = m_checkData.checkPoints;
        foamsDictionary = new Dictionary<string, Transform>();

        m_isOver = false;
        m_drag.canDrag = true;
    }

    private void OnBeginDragAction(SpriteDrag obj)
    {
        if (!string.IsNullOrEmpty(startDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(startDragSoundPath, 1, 0, true);
        }
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1, true, true, true);
        }
        if (!string.IsNullOrEmpty(startDragSoundTipPath))
        {
            AudioManager.Instance.PlayMusic(startDragSoundTipPath, 1, false, false, true);
        }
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
    }

    private void OnDragAction(SpriteDrag obj)
    {
        if (!m_isOver)
        {
            // Foam is placed at triggerPos when that is set, otherwise at the dragged target.
            var pos = obj.triggerPos ? obj.triggerPos : obj.dragTarget;
            AddFoam(pos.position);
        }
    }

    void OnEndDragAction(SpriteDrag obj)
    {
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }
        m_render.sprite = m_default;
        if (draggingTip)
        {
            draggingTip.SetActive(false);
        }
    }

    private void AddFoam(Vector3 worldPos)
    {
        if (foamAddContainer == null)
            return;
        // Distances are measured in the container's local space, the same space the check points
        // are in.
        Vector2 localPos = foamAddContainer.InverseTransformPoint(worldPos);

        if (!m_isOver)
        {
            for (int i = 0; i < foamZonePoints.Count; i++)
            {
                Vector2 foamZonePoint = foamZonePoints[i];
                // RemoveFoam builds the same text key. Repeated points share one key, so a
                // duplicated point gets a single foam but still counts in the total.
                string pointKey = foamZonePoint.x + "-" + foamZonePoint.y;
                // A point gets foam only while it is empty and lies within a hundredth of
                // gridSize.x of the tool; with gridSize.x 50 that radius is 0.5 local units. One
                // call can fill several points.
                if (!foamsDictionary.ContainsKey(pointKey) && Vector2.Distance(localPos, foamZonePoint) < m_checkData.gridSize.x * 0.01f)
                {
                    Transform foam = Instantiate(foamPrefab);
                    foam.parent = foamAddContainer;
                    // Starts at zero scale so the tween below grows it in.
                    foam.localScale = Vector3.zero;
                    // The z grows more negative with each child added to the container, so every
                    // new foam gets its own depth, apart from the earlier ones.
                    foam.localPosition =
                        new Vector3(foamZonePoint.x + UnityEngine.Random.Range(-randomOffset, randomOffset),
                            foamZonePoint.y + UnityEngine.Random.Range(-randomOffset, randomOffset),
                            -foamAddContainer.childCount * 0.01f);

                    // Grows over 0.3 seconds to the prefab's x scale plus a random amount; with
                    // scale 1 and randomScale 0.5 it ends between 0.5 and 1.5.
                    foam.DOScale(foamPrefab.localScale.x + UnityEngine.Random.Range(-randomScale, randomScale), 0.3f);

                    foamsDictionary[pointKey] = foam;

                    if (!string.IsNullOrEmpty(addFoamSoundPath))
                    {
                        AudioManager.Instance.PlaySoundEffect(addFoamSoundPath, 1, 0, true);
                    }

                    // For example, 45 foams over 50 points gives 0.9, which meets the default
                    // rate.
                    var rate = (float)foamsDictionary.Count / m_checkData.checkPoints.Count;
                    if (rate >= addFoamCompleteRate)
                    {
                        if (!string.IsNullOrEmpty(dragingToolSoundPath))
                        {
                            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
                        }
                        // Dragging is switched off and the scale reset before BackPosition starts
                        // the return.
                        m_drag.canDrag = false;
                        m_drag.transform.localScale = Vector3.one;
                        m_isOver = true;
                        m_render.sprite = m_default;
                        if (draggingTip)
                        {
                            draggingTip.SetActive(false);
                        }
                        // Leaves the loop at once so no further foam is added; progress is reported
                        // once more below, and the tween back then triggers onComplete.
                        m_drag.BackPosition();
                        break;
                    }
                }


            }
        }

        // Progress is shifted up by the part that is not required, so reaching the rate reads as
        // full: 45 of 50 with rate 0.9 gives 0.9 + 0.1 = 1.0. It is also sent on calls that add
        // nothing.
        if (onProgress != null)
            onProgress.Invoke((float)foamsDictionary.Count / m_checkData.checkPoints.Count + (1f - addFoamCompleteRate));
    }

    /// <summary>
    /// Removes every foam whose check point lies within radius of worldPos, measured in container
    /// local space, and animates each one away; points without foam are skipped.
    /// </summary>
    public void RemoveFoam(Vector3 worldPos, float radius)
    {
        Vector2 localPos = foamAddContainer.InverseTransformPoint(worldPos);

        for (int i = 0; i < foamZonePoints.Count; i++)
        {
            Vector2 foamZonePoint = foamZonePoints[i];
            string pointKey = foamZonePoint.x + "-" + foamZonePoint.y;
            if (foamsDictionary.ContainsKey(pointKey) && Vector2.Distance(localPos, foamZonePoint) < radius)
            {
                RemoveFoamAnim(foamsDictionary[pointKey]);
                foamsDictionary.Remove(pointKey);
            }
        }

        // Reports cleaning progress as the share of empty points: 10 foams left of 50 points gives
        // 0.8. Unlike AddFoam, this is not shifted by the complete rate.
        if (onProgress != null)
            onProgress.Invoke(1f - (float)foamsDictionary.Count / foamZonePoints.Count);
    }

    private void RemoveFoamAnim(Transform foam)
    {
        if (!string.IsNullOrEmpty(removeFoamSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(removeFoamSoundPath, 1, 0, true);
        }
        // The caller removes the dictionary entry at once, while the object is destroyed only
        // after the 0.25 second shrink ends.
        foam.DOScale(0, 0.25f).OnComplete(() => { Destroy(foam.gameObject); });
    }

    /// <summary>
    /// True when no foam is tracked, which also holds right after Init before any foam is added.
    /// Init must have run first.
    /// </summary>
    public bool IsCleanOver()
    {
        return foamsDictionary.Count == 0;
    }
}
