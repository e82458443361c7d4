/*
 * One entry in the level selection list. Init fills the labels from a LevelInfo and wires the
 * click, while SetMissingLevel switches to the missing-level view instead. A click loads that
 * level through the level manager and hides the selection popup.
 */
using Match3;
using FluxCore;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectionItem : MonoBehaviour
{
    private PopupManager PopupManager;
    private LevelInfo levelInfo;

    public Text text;

    public Text testGroupText;

    public Text difficultyText;

    public Text maxLevelText;

    public GameObject normalRoot;

    public GameObject missingLevelRoot;

    public Button button;

    public void SetMissingLevel()
    {
        normalRoot.SetActive(false);
        missingLevelRoot.SetActive(true);
    }

    public void Init(LevelInfo levelInfo, PopupManager popupManager)
    {
        normalRoot.SetActive(true);
        missingLevelRoot.SetActive(false);
        this.PopupManager = popupManager;
        this.levelInfo = levelInfo;
        text.text = levelInfo.levelNo.ToString();
        testGroupText.text = levelInfo.group.ToString();
        // The group label is hidden only for the group whose string equals TestGroup.ABCD.
        testGroupText.gameObject.SetActive(levelInfo.group != TestGroup.ABCD.ToString());
        difficultyText.text = levelInfo.difficultyType.ToString();
        difficultyText.gameObject.SetActive(levelInfo.difficultyType != LevelDifficultyType.NormalLevel);
        // Clearing first stops a re-initialized item from stacking click handlers.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(OnButtonClick);
        // Marks the level whose number equals the "MaxLevel" configuration value.
        maxLevelText.gameObject.SetActive(SingletonComponent<GameConfigurationManager>.Instance.GetIntConfiguration("MaxLevel") == levelInfo.levelNo);
    }

    private void OnButtonClick()
    {
        SingletonComponent<LevelManager>.Instance.LoadLevel(levelInfo.levelNo, levelInfo.type);
        // Multi-board levels start their board animation with an empty completion callback.
        if (BoardManager.Instance.IsMultipleBoard())
        {
            BoardManager.Instance.StartMultipleBoardAnimation(() =>
            {});
        }
        this.PopupManager.Hide<LevelSelectionPopup>();
    }
}
