/*
 * Shows one level target in the quit popup with either a complete mark or a not-complete mark.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;

public class LevelQuitPopupTargetItem : MonoBehaviour
{

    public Image completeIcon;

    public Image notCompleteIcon;

    public TargetItemViewUI targetView;

    public void Init(TargetModel target)
    {
        targetView.SetDropType(target);
        // The two conditions are complementary, so exactly one icon shows. A current count above
        // the goal still counts as complete.
        completeIcon.gameObject.SetActive(target.current>= target.goal);
        notCompleteIcon.gameObject.SetActive(target.current < target.goal);
    }

    void Update()
    {
        // Pins the item to z = 0 every frame and keeps its x and y.
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
    }

}
