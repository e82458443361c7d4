using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Scrolls a ScrollRect's content so an item sits at the centre of the view.</summary>
public class ScrollRectEnsureVisible : MonoBehaviour
{
    [SerializeField] private ScrollRect ScrollRect;

    public Tween CenterOnItem(RectTransform target, float time)
    {
        var content = ScrollRect.content;
        var d = ScrollRect.transform.position - target.position;
        var delta = ScrollRect.vertical ? new Vector3(0, d.y, 0) : new Vector3(d.x, 0, 0);
        return content.DOMove(content.position + delta, time);
    }
}
