/*
 * Writes a level goal's drop type, as its raw string, into the assigned text label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3
{
    /// <summary>Shows a level goal's drop type.</summary>
    public class TargetItemViewUI : MonoBehaviour
    {
        public Text dropTypeText;

        public void SetDropType(TargetModel target)
        {
            dropTypeText.text = target.dropType;
        }
    }
}
