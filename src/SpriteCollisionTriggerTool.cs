/*
 * Makes a draggable sprite act as a tool that reports when its dragged target touches one of the
 * cols colliders, with an optional one-shot hover and left/right flipping by pointer position.
 * Start hooks SpriteDrag's begin, drag, end and tween-back callbacks and names the hover methods;
 * the rest runs from those callbacks. Begin-drag enables the colliders, swaps in usedSprite and
 * starts effects; end-drag and OnDisable undo this. m_isSendedHover records that a hover was
 * reported, and with sendHoverOnce it blocks further hovers until tween-back or Reset clears it.
 */
using UnityEngine;
using UnityEngine.Events;
public class SpriteCollisionTriggerTool : MonoBehaviour
{
    public Sprite usedSprite;
    public GameObject shadow;
    public Collider2D[] cols;
    /// <summary>
    /// When set, the first matching hover fires onHover once and plays the hover sound as a sound
    /// effect; when clear, the sound goes through PlayMusic and onHover is limited by moveDistance.
    /// </summary>
    public bool sendHoverOnce;
    /// <summary>
    /// Enables the y-rotation flip in OnDragAction.
    /// </summary>
    public bool edgeFlipEnable;
    protected SpriteDrag m_drag;
    /// <summary>
    /// End-drag does not clear this, so with sendHoverOnce a drop without a tween back keeps hovers
    /// blocked until Reset runs.
    /// </summary>
    protected bool m_isSendedHover;
    private Collider2D m_hoverCollider2D;
    protected SpriteRenderer m_render;
    protected Sprite m_default;
    // Music or Sound Effect
    public string beginDragSoundPath;
    public string draggingSoundPath;
    public string hoverSoundPath;
    public string startDragSoundTipPath;
    public ParticleSystem dragingParticle;
    public ParticleSystem triggerParticle;
    public Transform tips;
    public Transform draggingTips;

    [SerializeField]
    protected UnityEvent m_onHover = new UnityEvent();
    [SerializeField]
    protected UnityEvent m_onBeginDrag = new UnityEvent();
    [SerializeField]
    protected UnityEvent m_onEndDrag = new UnityEvent();

    [SerializeField]
    protected UnityEvent m_onTweenBack = new UnityEvent();

    /// <summary>
    /// World distance the target must move between two matching hover calls before onHover fires
    /// again; used only when sendHoverOnce is clear.
    /// </summary>
    public float moveDistance = 0.02F;

    public SpriteDrag drager
    {
        get
        {
            return m_drag;
        }
    }

    public UnityEvent onHover { get { return m_onHover; } }

    public UnityEvent onBeginDrag { get { return m_onBeginDrag; } }
    public UnityEvent onEndDrag { get { return m_onEndDrag; } }
    public UnityEvent onTweenBack { get { return m_onTweenBack; } }

    public Collider2D hoverCollider2D
    {
        get{ return m_hoverCollider2D;}
    }

    public Sprite defaultSprite
    {
        get{ return m_default;}
    }

    /// <summary>
    /// Needs a SpriteDrag on the same GameObject and non-null cols entries; dragTarget falls back
    /// to this transform.
    /// </summary>
    protected virtual void Start()
    {
        foreach(var col in cols)
        {
            col.enabled = false;
        }
        m_drag = GetComponent<SpriteDrag>();
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnDragAction += OnDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;
        m_drag.sendHoverEvent = true;
        m_drag.onHoverMethodName = "OnToolHover";
        m_drag.onHoverOutMethodName = "OnToolHoverOut";
        m_drag.OnTweenBackAction += OnTweenBackAction;
        if(m_drag.dragTarget == null)
        {
            m_drag.dragTarget = m_drag.transform;
        }
        m_render = m_drag.dragTarget.GetComponent<SpriteRenderer>();
        if(m_render)
        {
            m_default = m_render.sprite;
        }
    }

    /// <summary>
    /// Clearing m_isSendedHover here lets a one-shot tool report a hover again on the next drag.
    /// </summary>
    protected virtual void OnTweenBackAction(SpriteDrag obj)
    {
        if(draggingTips)
        {
            draggingTips.gameObject.SetActive(false);
        }
        if(shadow)
        {
            shadow.SetActive(true);
        }

        m_isSendedHover = false;
        onTweenBack.Invoke();
    }

    protected virtual void OnToolHover(GameObject target)
    {


    }

    protected virtual void OnToolHover(Collider2D[] hoverObjs)
    {
        if( sendHoverOnce  && m_isSendedHover) return;

        var hover = hoverObjs[0];
        foreach(var col in cols)
        {
            if(col && col.gameObject == hover.gameObject)
            {   
                // Started only when not already playing, so repeated hover calls do not restart
                // it.
                if(triggerParticle && !triggerParticle.isPlaying)
                {
                    triggerParticle.Play();
                }
                if(!string.IsNullOrEmpty(hoverSoundPath))
                {
                    if(sendHoverOnce)
                    {
                        AudioManager.Instance.PlaySoundEffect(hoverSoundPath,1,0);
                    }
                    else
                    {
                         AudioManager.Instance.PlayMusic(hoverSoundPath,1,true,false);
                    }
                    
                }

                m_hoverCollider2D = hover;
                if(!sendHoverOnce)
                {
                    // Movement is measured since the previous matching call: with moveDistance
                    // 0.02, moves of 0.05 and then 0.01 fire onHover once.
                    Vector2 currentDragPos = m_drag.dragTarget.position;
                    if(Vector2.Distance(currentDragPos, m_dragPos) > moveDistance)
                    {
                        m_onHover.Invoke();
                    }

                    m_dragPos = currentDragPos;
                }
                else
                {
                    m_onHover.Invoke();
                }

                m_isSendedHover = true;
                break;
            }
        }
    }

    /// <summary>
    /// Starts at (0,0) and is kept between drags.
    /// </summary>
    private Vector2 m_dragPos;
    
    /// <summary>
    /// Stops the trigger particle and hover sound; also run from end-drag.
    /// </summary>
    protected virtual void OnToolHoverOut()
    {
        if(triggerParticle && triggerParticle.isPlaying)
        {
            triggerParticle.Stop();
        }

        if(!string.IsNullOrEmpty(hoverSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(hoverSoundPath);
        }

        m_hoverCollider2D = null;
    }

    protected virtual void OnBeginDragAction(SpriteDrag drag)
    {
        if(dragingParticle)
        {
            dragingParticle.Play();
        }

        if(draggingTips)
        {
            draggingTips.gameObject.SetActive(true);
        }


        if(tips)
        {
            tips.gameObject.SetActive(false);
        }

        if(!string.IsNullOrEmpty(beginDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(beginDragSoundPath,1,0);
        }

        

        if(!string.IsNullOrEmpty(draggingSoundPath))
        {
            AudioManager.Instance.PlayMusic(draggingSoundPath,1,true,false);
        }

        if(!string.IsNullOrEmpty(startDragSoundTipPath))
        {
            AudioManager.Instance.PlayMusic(startDragSoundTipPath,1,false,false);
        }
        
        foreach(var col in cols)
        {
            if(col) 
            {
                col.enabled = true;
            }
        }       

        if(shadow)
        {
            shadow.SetActive(false);
        }
        if(m_render && usedSprite)
        {
            m_render.sprite = usedSprite;
        }

        m_onBeginDrag.Invoke();
    }

    /// <summary>
    /// gapWidth is half the screen, so the two tests split the screen at its centre: on a
    /// 1920-pixel screen, pointer x 1200 sets y to 0 and x 500 sets y to 180, while exactly 960
    /// leaves it unchanged.
    /// </summary>
    protected virtual void OnDragAction(SpriteDrag drag)
    {
        if(edgeFlipEnable)
        {

            var gapWidth = Screen.width * 0.5F;
            var localEuler = m_drag.dragTarget.localEulerAngles;
            if(Input.mousePosition.x > Screen.width - gapWidth)
            {
                localEuler.y = 0;
                m_drag.dragTarget.localEulerAngles = localEuler;
            }
            else if(Input.mousePosition.x < gapWidth )
            {
                localEuler.y = 180;
                m_drag.dragTarget.localEulerAngles = localEuler;
            }
        }
    } 

    /// <summary>
    /// Reverses begin-drag, also stopping the trigger particle, and restores the default sprite.
    /// </summary>
    protected virtual void OnEndDragAction(SpriteDrag drag)
    {
       if(dragingParticle)
        {
            dragingParticle.Stop();
        }

        if(triggerParticle && triggerParticle.isPlaying)
        {
            triggerParticle.Stop();
        }

        if(draggingTips)
        {
            draggingTips.gameObject.SetActive(false);
        }

        if(!string.IsNullOrEmpty(hoverSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(hoverSoundPath);
        }

        if(!string.IsNullOrEmpty(draggingSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(draggingSoundPath);
        }
        

        foreach(var col in cols)
        {
            if(col) 
            {
                col.enabled = false;
            }
        }       

        OnToolHoverOut();
        if(m_render)
        {
            m_render.sprite = m_default;
        }
        m_hoverCollider2D = null;
        // OnDisable passes null, so cleanup runs without raising onEndDrag.
        if(drag) 
        {
            m_onEndDrag.Invoke();
        }
    }

    /// <summary>
    /// Reset runs first, clearing the hover flag and disabling dragging before the cleanup.
    /// </summary>
    private void OnDisable()
    {
        Reset();
        OnEndDragAction(null);
    }

    /// <summary>
    /// Sets canDrag to false; nothing in this class sets it back to true.
    /// </summary>
    public void Reset()
    {
        m_isSendedHover = false;
        if(m_drag)
        {
            m_drag.canDrag = false;
        }
    }
}
