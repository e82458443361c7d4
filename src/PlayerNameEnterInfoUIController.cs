/*
 * Editor panel for the player name enter cutscene command. It has no parameters, so only the
 * command type is produced and loading restores nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerNameEnterInfoUIController : MonoBehaviour, ICutsceneCommandInfoUIController
{
    public CutsceneCommandData GetCommandData()
    {
        return new CutsceneCommandData
        {
            commandType = typeof(PlayerNameEnter)
        };
    }

    public void SetCommandData(CutsceneCommandData commandData)
    {

    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }
}
