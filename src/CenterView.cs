using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// Paging view with one child of content a page: the current page's item is moved to this
/// view's position. onPageChange is raised whenever the page changes.
/// </summary>
public class CenterView : MonoBehaviour
{
    public RectTransform content;
    public UnityEvent onPageChange = new UnityEvent();
    private int m_page;

    public RectTransform CenterItem
    {
        get { return m_page < content.childCount ? content.GetChild(m_page) as RectTransform : null; }
    }

    public bool HasNextPage()
    {
        return m_page < content.childCount - 1;
    }

    public bool HasPrevPage()
    {
        return m_page > 0;
    }

    public void NextPage()
    {
        GotoPage(m_page + 1, true);
    }

    public void PrevPage()
    {
        GotoPage(m_page - 1, true);
    }

    /// <summary>
    /// An index past either end goes to the first or last page.
    /// </summary>
    public void GotoPage(int index, bool animated)
    {
        index = Mathf.Clamp(index, 0, content.childCount - 1);
        Vector3 pos = content.position;
        pos.x += transform.position.x - content.GetChild(index).position.x;
        content.DOKill();
        if (animated)
        {
            content.DOMove(pos, 0.3f).SetEase(Ease.OutCubic);
        }
        else
        {
            content.position = pos;
        }
        if (index != m_page)
        {
            m_page = index;
            onPageChange.Invoke();
        }
    }
}
