/*
 * Edit gizmo for a placed sticker or decal. Assigning col attaches it beside the target and syncs
 * an outline and a rotate handle. Update then rotates the target with one-finger or mouse drags
 * and scales it with two-finger pinches. A SpriteDrag's events move the target. When a drag ends
 * with no DropLayer overlap, a sticker is destroyed and a decal is cancelled. Setting col to null
 * hides the gizmo.
 */
using UnityEngine;
using UnityEngine.UI;

public class RotateScaleButton : MonoBehaviour

{
    public Image line;
    public Image rotate;
    public BoxCollider2D currentCol;
    public SpriteDrag drager;
    public Material spriteDefault;
    /// <summary>
    /// True when the target's GameObject is named DecalController. Decals get no rotate handle, no
    /// material swap, no rotation and a tighter scale range.
    /// </summary>
    bool m_isDecal;
    /// <summary>
    /// The sticker's material when it was selected; it is restored at drag end after the drag swaps
    /// in spriteDefault.
    /// </summary>
    private Material m_mat;
    Touch oldTouch1;  //上次触摸点1(手指1)
    Touch oldTouch2;  //上次触摸点2(手指2)
    private BoxCollider2D m_Col;

    public BoxCollider2D col
    {
        get { return m_Col; }
        set
        {
            m_Col = value;
            if (m_Col)
            {
                gameObject.SetActive(true);
                m_isDecal = m_Col.name.Equals("DecalController");
                // The gizmo becomes the target's sibling at local origin. The outline takes the
                // target's local position and rotation, with its z forced to -10.
                transform.SetParent(m_Col.transform.parent);
                transform.localPosition = Vector3.zero;
                Vector3 lp = m_Col.transform.localPosition;
                lp.z = -10;
                line.transform.localPosition = lp;
                transform.localScale = Vector3.one;
                line.transform.localRotation = m_Col.transform.localRotation;
                if (!m_isDecal)
                {
                    m_mat = m_Col.GetComponent<SpriteRenderer>().sharedMaterial;
                }
                rotate.gameObject.SetActive(!m_isDecal);
                Input.multiTouchEnabled = true;
                UpdateCurrentByCol();
            }
            else
            {
                down = false;
                // Deselecting parks the gizmo under the view controller and hides it, which also
                // fires OnDisable.
                transform.SetParent(DecoraCarManager.Instance.viewController.transform);
                gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Subscriptions follow activation, so drag events reach the gizmo only while it is shown.
    /// </summary>
    void OnEnable()
    {
        drager.OnDragAction += OnDrag;
        drager.OnEndDragAction += OnEndDrag;
    }
    void OnDisable()
    {
        Input.multiTouchEnabled = false;
        drager.OnDragAction -= OnDrag;
        drager.OnEndDragAction -= OnEndDrag;
    }
    public void Reset()
    {
        down = false;
        // Resyncs the mouse baseline so the next mouse delta is measured from the current
        // position.
        mouseScreenPos = Input.mousePosition;
    }
    private bool down = false;
    private Vector3 mouseScreenPos;

    void OnDrag(SpriteDrag drager)
    {
        var localPosition = drager.transform.localPosition;
        // Copies the drag position but keeps the target's own z.
        localPosition.z = col.transform.localPosition.z;
        col.transform.localPosition = localPosition;
        if (!m_isDecal)
        {
            // While dragging, a sticker shows spriteDefault; OnEndDrag puts back the saved
            // material.
            col.GetComponent<SpriteRenderer>().sharedMaterial = spriteDefault;
        }
    }
    void OnEndDrag(SpriteDrag drager)
    {
        SpriteRenderer spriteRenderer = col.GetComponent<SpriteRenderer>();
        if (!m_isDecal)
        {
            spriteRenderer.sharedMaterial = m_mat;
        }
        // Tests the target's bounds rectangle against the DropLayer bitmask; 1 << layer index
        // builds that mask.
        Collider2D[] col2ds = Physics2D.OverlapAreaAll(m_Col.bounds.min, m_Col.bounds.max, 1 << LayerMask.NameToLayer("DropLayer"));
        if (col2ds == null || col2ds.Length == 0)
        {
            if (!m_isDecal)
            {
                // For a sticker, the texture and sprite are destroyed immediately before its
                // object, and col = null hides the gizmo.
                DestroyImmediate(spriteRenderer.sprite.texture, false);
                DestroyImmediate(spriteRenderer.sprite, false);
                Destroy(spriteRenderer.gameObject);
                col = null;
            }
            else
            {
                DecoraCarManager.Instance.viewController.CancelDecal();
            }
        }
    }
    void Update()
    {
        if (col == null || InputUtil.CheckMouseOnUI())
            return;
        // A press that lands on currentCol does not start a rotate drag; a press anywhere else
        // does.
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Collider2D[] col2ds = Physics2D.OverlapPointAll(worldPoint);
            down = true;
            foreach (Collider2D c in col2ds)
            {
                if (c == currentCol)
                {
                    down = false;
                }
            }
            mouseScreenPos = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            down = false;
        }
        // With fewer than two touches, the drag delta comes from the single touch or, with none,
        // from mouse movement since the last frame.
        if (Input.touchCount < 2 && down)
        {
            Vector2 offset;
            if (Input.touchCount == 1)
            {
                offset = Input.GetTouch(0).deltaPosition;
            }
            else
            {
                Vector3 mouseNewPos = Input.mousePosition;
                offset = mouseNewPos - mouseScreenPos;
                mouseScreenPos = Input.mousePosition;
            }
            if (!m_isDecal)
            {
                if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    // The larger axis of the pixel delta becomes degrees: (12, -3) rotates by 12°,
                    // and (2, -8) rotates by -8°.
                    if (Mathf.Abs(offset.x) > Mathf.Abs(offset.y))
                    {
                        line.transform.Rotate(Vector3.forward * offset.x, Space.Self);
                    }
                    else
                    {
                        line.transform.Rotate(Vector3.forward * offset.y, Space.Self);
                    }
                }
                else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
                {
                    if (Mathf.Abs(offset.x) > Mathf.Abs(offset.y))
                    {
                        line.transform.Rotate(Vector3.forward * offset.x, Space.Self);
                    }
                    else
                    {
                        line.transform.Rotate(Vector3.forward * offset.y, Space.Self);
                    }
                }
                // The outline's rotation is copied onto the target so both stay aligned.
                m_Col.transform.localRotation = line.transform.localRotation;
            }
        }
        else if (Input.touchCount >= 2)//有两个或以上的触摸点时
        {
            if (drager)
            {
                // The drager's dragging is turned off so the pinch does not also move the target.
                drager.canDrag = false;
            }

            //多点触摸, 放大缩小
            Touch newTouch1 = Input.GetTouch(0);
            Touch newTouch2 = Input.GetTouch(1);

            // A newly placed second finger only records the baselines; scaling starts on the next
            // frame.
            if (newTouch2.phase == TouchPhase.Began)
            {
                oldTouch2 = newTouch2;
                oldTouch1 = newTouch1;
                return;
            }
            if (newTouch1.phase == TouchPhase.Canceled || newTouch2.phase == TouchPhase.Canceled)
            {
                return;
            }
            float oldDistance = Vector2.Distance(oldTouch1.position, oldTouch2.position);  //oldTouch1、oldTouch2是上次触摸点的位置
            float newDistance = Vector2.Distance(newTouch1.position, newTouch2.position);  //newTouch1、newTouch2是当前触摸点的位置
            float offsetDistance = newDistance - oldDistance;   //两个距离之差，为正表示放大手势， 为负表示缩小手势

            // The pinch distance change in pixels becomes a uniform scale step. Spreading 50 px
            // adds 0.5 to a sticker's scale and 0.1 to a decal's.
            float scaleFactor = m_isDecal ? offsetDistance / 500 : (offsetDistance / 100);  //放缩因子
            Vector3 currentLocalScale = col.transform.localScale;
            Vector3 newScale = new Vector3(currentLocalScale.x + scaleFactor, currentLocalScale.y + scaleFactor, currentLocalScale.z + scaleFactor);

            float minChange = 0.4f;
            float maxChange = 2.0f;
            if (m_isDecal)
            {
                maxChange = 1.2f;
            }
            // A step applies only if X and Y both stay strictly within 0.4 to 2.0, or 0.4 to 1.2
            // for decals. Otherwise the scale is left unchanged, but the baselines below still
            // advance.
            if (newScale.x > minChange && newScale.y > minChange && newScale.x < maxChange && newScale.y < maxChange)
            {
                col.transform.localScale = newScale;
                UpdateCurrentByCol();
            }
            oldTouch1 = newTouch1;//备份本次触摸点位置
            oldTouch2 = newTouch2;
        }
    }
    void UpdateCurrentByCol()
    {
        // Converts the collider size by the target's X scale times 100. A 1.5×1 collider at scale
        // 0.8 gives a 120×80 box, with the rotate handle at (80, -60), 20 px past the bottom-right
        // corner.
        currentCol.size = col.size * col.transform.localScale.x * 100f;
        line.rectTransform.sizeDelta = currentCol.size;
        rotate.rectTransform.anchoredPosition = new Vector2(currentCol.size.x * 0.5f + 20, -currentCol.size.y * 0.5f - 20);
    }
}
