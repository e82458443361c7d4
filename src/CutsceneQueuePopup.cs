/*
 * Uses a popup to start the cutscene named by its first quick parameter. The cutscene plays at
 * once, or after the running cutscene completes, and the popup hides itself in the same Start.
 */
using UnityEngine;
using Zenject;

public class CutsceneQueuePopup : BasePopup
{

    [Inject]
    private CutsceneManager _cutsceneManager;

    void Start()
    {
        // Data.Quick must hold at least one entry; its ToString gives the cutscene name.
        string cutsceneName = Data.Quick[0].ToString();

        if(_cutsceneManager.IsAnyCutsceneRunning())
        {
            Debug.LogWarning("Popup başka bir cutscene'in başlaması ile kapandığı için " + cutsceneName + " şimdiki cutscene bitince oynatılacak.");
            _cutsceneManager.currentCutscene.OnComplete.Then(() =>
            {
                return _cutsceneManager.PlayCutsceneByName(cutsceneName);
            });
            
        }
        else
        {
            _cutsceneManager.PlayCutsceneByName(cutsceneName);
        }
        PopupManager.Hide<CutsceneQueuePopup>();
    }
}
