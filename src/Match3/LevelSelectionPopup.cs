/*
 * Builds the level list when the popup starts. It adds one item for each level number from 1 up to
 * the MaxLevel configuration, filled with its level info or marked missing.
 */
using FluxCore;
using UnityEngine;
using UnityEngine.UI;

namespace Match3
{
    /// <summary>The level picker: one item per level up to the MaxLevel configuration; missing levels look so.</summary>
    public class LevelSelectionPopup : BasePopup
    {
        [SerializeField] private Transform Content;
        [SerializeField] private LevelSelectionItem ItemPrefab;
        [SerializeField] private Button CloseButton;

        private void Start()
        {
            CloseButton.onClick.AddListener(Close);
            var max = SingletonComponent<GameConfigurationManager>.Instance.GetIntConfiguration("MaxLevel");
            // When MaxLevel is absent the configuration returns 0, so the list stays empty.
            for (int no = 1; no <= max; no++)
            {
                var item = Instantiate(ItemPrefab, Content, false);
                item.name = "Level" + no;
                var info = SingletonComponent<LevelManager>.Instance.GetLevel(no);
                // For example, MaxLevel 5 with data for levels 1 to 3 gives three normal items and
                // two missing ones, Level4 and Level5.
                if (info == null) item.SetMissingLevel();
                else item.Init(info, PopupManager);
            }
        }
    }
}
