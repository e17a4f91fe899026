using System;
using System.Linq;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Lets the pointer drag a tool sprite by one of its colliders. While dragging it can report the
/// colliders it overlaps to its own GameObject by SendMessage; when the drag ends the target
/// tweens back to where the drag began, unless backOnEndDrag is off.
/// </summary>
public class SpriteDrag : MonoBehaviour
{
    public bool canDrag;
    public Transform dragTarget;
    public bool sendHoverEvent;
    public string onHoverMethodName;
    public string onHoverOutMethodName;
    public bool backOnEndDrag = true;

    public event Action<SpriteDrag> OnBeginDragAction;
    public event Action<SpriteDrag> OnDragAction;
    public event Action<SpriteDrag> OnEndDragAction;
    public event Action<SpriteDrag> OnTweenBackAction;

    private bool m_isDragging;
    private bool m_isHovering;
    private bool m_isBacking;
    private Collider2D m_col;
    private Vector3 m_offset;
    private Vector3 m_restPosition;

    void Update()
    {
        if (!m_isDragging && !m_isBacking && Input.GetMouseButtonDown(0))
        {
            BeginDrag();
        }
        if (!m_isDragging)
        {
            return;
        }
        // Reset on the tool or a pinch turns canDrag off, which ends the drag like a release.
        if (Input.GetMouseButton(0) && canDrag)
        {
            Drag();
        }
        else
        {
            m_isDragging = false;
            m_isHovering = false;
            if (OnEndDragAction != null)
            {
                OnEndDragAction(this);
            }
            if (backOnEndDrag)
            {
                BackPosition();
            }
        }
    }

    void BeginDrag()
    {
        if (dragTarget == null)
        {
            dragTarget = transform;
        }
        Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        m_col = Physics2D.OverlapPointAll(worldPoint).FirstOrDefault(c => c.gameObject == gameObject);
        if (m_col)
        {
            canDrag = true;
            m_isDragging = true;
            m_restPosition = dragTarget.localPosition;
            m_offset = dragTarget.position - worldPoint;
            if (OnBeginDragAction != null)
            {
                OnBeginDragAction(this);
            }
        }
    }

    void Drag()
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition) + m_offset;
        pos.z = dragTarget.position.z;
        dragTarget.position = pos;
        if (OnDragAction != null)
        {
            OnDragAction(this);
        }
        // A handler may have disabled this component, which drops the drag.
        if (!sendHoverEvent || !m_isDragging || !m_col)
        {
            return;
        }
        Bounds bounds = m_col.bounds;
        Collider2D[] hovers = Physics2D.OverlapAreaAll(bounds.min, bounds.max).Where(c => c.gameObject != gameObject).ToArray();
        if (hovers.Length > 0)
        {
            m_isHovering = true;
            SendMessage(onHoverMethodName, hovers, SendMessageOptions.DontRequireReceiver);
        }
        else if (m_isHovering)
        {
            m_isHovering = false;
            SendMessage(onHoverOutMethodName, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Tweens the target back to where the last drag began, then raises OnTweenBackAction. A call
    /// while it is already going back does nothing.
    /// </summary>
    public void BackPosition()
    {
        if (m_isBacking || dragTarget == null)
        {
            return;
        }
        m_isBacking = true;
        dragTarget.DOLocalMove(m_restPosition, 0.3f).OnComplete(() =>
        {
            m_isBacking = false;
            if (OnTweenBackAction != null)
            {
                OnTweenBackAction(this);
            }
        });
    }

    void OnDisable()
    {
        // The drag is dropped silently; the caller moves the target itself.
        m_isDragging = false;
        m_isHovering = false;
    }
}
