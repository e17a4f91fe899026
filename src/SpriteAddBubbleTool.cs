/*
 * Turns a draggable sprite into a bubble-making tool: while the dragged target is reported over
 * one of the cols colliders, bubble prefabs are spawned near the drag point until maxCount is
 * reached. Start subscribes to SpriteDrag's begin, end and tween-back callbacks and names the
 * hover methods, so all later behaviour runs from those callbacks. Begin-drag enables the
 * colliders, swaps in usedSprite and starts particles and sounds; end-drag, also run from
 * OnDisable, reverses that. Spawned bubbles are kept in m_Bubbles, which backs currentCount and
 * progress and drives onCountChange and onComplete.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Linq;
public class SpriteAddBubbleTool : MonoBehaviour
{
    public Sprite usedSprite;
    public GameObject shadow;
    /// <summary>
    /// Start and end-drag disable these and begin-drag enables them, so a hover can only match one
    /// of them while a drag is in progress.
    /// </summary>
    public Collider2D[] cols;
    protected SpriteDrag m_drag;
    private Collider2D m_hoverCollider2D;
    protected SpriteRenderer m_render;
    /// <summary>
    /// Sprite the drag target's renderer had at Start; it is put back at end of drag after
    /// usedSprite has replaced it.
    /// </summary>
    protected Sprite m_default;
    // Music or Sound Effect
    public string beginDragSoundPath;
    public string draggingSoundPath;
    public string hoverSoundPath;
    public string startDragSoundTipPath;
    public ParticleSystem dragingParticle;
    public Transform tips;
    public Transform draggingTips;

    [SerializeField]
    protected UnityEvent m_onHover = new UnityEvent();
    [SerializeField]
    protected UnityEvent m_onBeginDrag = new UnityEvent();
    [SerializeField]
    protected UnityEvent m_onEndDrag = new UnityEvent();
    [SerializeField]
    protected UnityEvent m_onCountChange = new UnityEvent();
    [SerializeField]
    protected UnityEvent m_onComplete = new UnityEvent();

    [UnityEngine.Header("Bubble Setting")]
    public float movingCheck = 0.02F;
    /// <summary>
    /// minDistance serves twice: a bubble is refused if any existing one lies within it of the drag
    /// point, and it is the lower bound of each axis of the random spawn offset, with maxDistance
    /// the upper bound.
    /// </summary>
    public float minDistance = 0.3F;
    public float maxDistance =  0.7F;
    /// <summary>
    /// The target scale is the prefab's scale times a random factor between these; a factor of 1.1
    /// gives a bubble 10% larger than the prefab.
    /// </summary>
    public float minBubbleScale = 1F;
    public float maxBubbleScale = 1.2F;
    public int maxCount = 50;
    public Transform[] bubblePrefabs;
    public Transform bubbleContainer;
    private List<Transform> m_Bubbles = new List<Transform>();

    public UnityEvent onHover { get { return m_onHover; } }

    public UnityEvent onBeginDrag { get { return m_onBeginDrag; } }
    public UnityEvent onEndDrag { get { return m_onEndDrag; } }

    public UnityEvent onCountChange { get { return m_onCountChange; } }
    public UnityEvent onComplete { get {return m_onComplete; } }


    public Collider2D hoverCollider2D
    {
        get{ return m_hoverCollider2D;}
    }

    public Sprite defaultSprite
    {
        get{ return m_default;}
    }

    public List<Transform> bubbles
    {
        get{return m_Bubbles;}
    }

    public int currentCount
    {
        get{ return m_Bubbles.Count;}
    }

    public float progress
    {
        // Float division: with maxCount 50 and 20 bubbles this gives 0.4, and 1 once the tool is
        // complete.
        get{ return 1f*m_Bubbles.Count/maxCount;}
    }

    /// <summary>
    /// Needs a SpriteDrag on the same GameObject; cols entries must be non-null here, since this
    /// loop does not check them as the drag handlers do.
    /// </summary>
    protected virtual void Start()
    {
        foreach(var col in cols)
        {
            col.enabled = false;
        }
        m_drag = GetComponent<SpriteDrag>();
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;
        m_drag.sendHoverEvent = true;
        m_drag.onHoverMethodName = "OnToolHover";
        m_drag.onHoverOutMethodName = "OnToolHoverOut";
        m_drag.OnTweenBackAction += OnTweenBackAction;
        // Falling back to this transform means the renderer lookup and the position reads in the
        // hover handler always have a target.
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
    /// Restores the shadow hidden at begin-drag and hides the dragging tips; sprite and colliders
    /// are handled by end-drag instead.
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
    }

    protected virtual void OnToolHover(GameObject target)
    {


    }

    /// <summary>
    /// Only the first collider in hoverObjs is considered, and it matches when it sits on the same
    /// GameObject as one of cols.
    /// </summary>
    protected virtual void OnToolHover(Collider2D[] hoverObjs)
    {
        var hover = hoverObjs[0];
        foreach(var col in cols)
        {
            if(col && col.gameObject == hover.gameObject)
            {  
                if(!string.IsNullOrEmpty(hoverSoundPath))
                {
                    AudioManager.Instance.PlayMusic(hoverSoundPath,1,true,false);
                }

                m_hoverCollider2D = hover;

                m_onHover.Invoke();

                // Movement is measured since the previous matching call, not since the last
                // bubble: with movingCheck 0.02 and a target moving 0.01 per call, no bubble is
                // ever added.
                Vector2 currentDragPos = m_drag.dragTarget.position;
                if(Vector2.Distance(currentDragPos, m_dragPos) > movingCheck)
                {
                    AddBubble(m_drag.dragTarget.position);
                }
    
                m_dragPos = currentDragPos;
                break;
            }
        }
    }

    /// <summary>
    /// Starts at (0,0) and is kept between drags.
    /// </summary>
    private Vector2 m_dragPos;

    private void AddBubble(Vector3 worldPos)
    {
       // 检查是够有足够多的 气泡了，不再生成
       // 检查距离是否足够   气泡之前如果间隔太近就不添加
       if(m_Bubbles.Count >= maxCount) return;

       // Spacing is checked against the drag point, not the offset position where earlier bubbles
       // ended up; destroyed entries are skipped here but stay in the list and still count toward
       // maxCount.
       for(int i = 0;i<m_Bubbles.Count;++i)
       {
           Transform existing = m_Bubbles[i];
           if(existing)
           {
               var dis = Vector2.Distance(existing.position, worldPos);
               if(dis <= minDistance)
               {
                   return;
               }
           }
       }

       // The int overload of Random.Range excludes its upper bound, so every index of
       // bubblePrefabs can be picked.
       var prefab = bubblePrefabs[UnityEngine.Random.Range(0,bubblePrefabs.Length)];
       
       var bubble = Transform.Instantiate(prefab);
       bubble.parent = bubbleContainer;


       var targetScale = prefab.localScale*(UnityEngine.Random.Range(minBubbleScale,maxBubbleScale));
       bubble.DOScale(targetScale, 0.25F);

       // Set after parenting so the random offset below starts from the world drag point whatever
       // the container's transform.
       bubble.position = worldPos;

       // Converts the world drag point into the container's space and flattens z before the offset
       // is added.
       Vector3 localOffset = bubble.localPosition;
       localOffset.z = 0;
       var offsetSignX = UnityEngine.Random.value>0.5F ? 1:-1;
       var offsetSignY = UnityEngine.Random.value>0.5F ? 1:-1;
       // With minDistance 0.3 and maxDistance 0.7 each axis shifts 0.3 to 0.7 in a random
       // direction, so the bubble never lands on the drag point itself; z becomes -0.001 times the
       // count, e.g. -0.01 for the eleventh bubble, giving each bubble its own depth.
       localOffset += new Vector3(UnityEngine.Random.Range(minDistance,maxDistance)*offsetSignX, UnityEngine.Random.Range(minDistance,maxDistance)*offsetSignY, -0.001F*m_Bubbles.Count);
       bubble.localPosition = localOffset;
       
       
       m_Bubbles.Add(bubble);
       m_onCountChange.Invoke();
       // onComplete fires on the call that reaches maxCount; later calls return at the first
       // check.
       if(m_Bubbles.Count >= maxCount)
       {
           m_onComplete.Invoke();
       }
    }

    /// <summary>
    /// Stops the hover sound and forgets the hovered collider; also called from end-drag.
    /// </summary>
    protected virtual void OnToolHoverOut()
    {
        if(!string.IsNullOrEmpty(hoverSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(hoverSoundPath);
        }

        m_hoverCollider2D = null;
    }

    /// <summary>
    /// Starts the drag: particles, tips, sounds, colliders and the usedSprite swap, then
    /// onBeginDrag.
    /// </summary>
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
        // The sprite is only swapped when both a renderer and usedSprite exist.
        if(m_render && usedSprite)
        {
            m_render.sprite = usedSprite;
        }

        m_onBeginDrag.Invoke();
    }

    /// <summary>
    /// Reverses begin-drag: stops particles and looping sounds, disables colliders and restores the
    /// default sprite.
    /// </summary>
    protected virtual void OnEndDragAction(SpriteDrag drag)
    {
       if(dragingParticle)
        {
            dragingParticle.Stop();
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

    private void OnDisable()
    {
        OnEndDragAction(null);
    }

}
