/*
 * Turns named or supplied cutscene data into a Cutscene of factory-built commands and runs it, one
 * at a time through currentCutscene. StartCutscene fires the cutscene signal with true and turns
 * off item interaction before starting, and the completion handler clears the slot, fires the
 * signal with false and turns interaction back on. Pause and resume act only on the held cutscene
 * in the matching state and report whether they did.
 */
using System;
using Zenject;
using RSG;
using com.calnero.sounds;

/// <summary>
/// Builds cutscenes from named data and plays one at a time. currentCutscene is the single slot,
/// and it is cleared when the running cutscene's promise resolves or rejects.
/// </summary>
public class CutsceneManager {
	[Inject]
	private CutsceneCommand.Factory cutsceneCommandFactory;
	[Inject]
	private CutsceneDataManager cutsceneDataManager;
	[Inject]
	private CharacterManager characterManager;

	[Inject]
	private CutsceneSignal cutsceneSignal;

	public Cutscene currentCutscene;

	/// <summary>
	/// Set by the constructor, so it refers to the most recently built instance.
	/// </summary>
	public static CutsceneManager Instance;

	public CutsceneManager () {
		Instance = this;
	}

	/// <summary>
	/// Returns null when no data has that name; otherwise each command data entry becomes one
	/// command, created by the factory from the command type's name, in list order.
	/// </summary>
	public Cutscene GetCutscene(string cutsceneName) {
		CutsceneData cutsceneData = cutsceneDataManager.GetCutsceneDataByName(cutsceneName);
		Cutscene cutscene = null;
		if (cutsceneData != null) {
			cutscene = new Cutscene();
			cutscene.CutSceneId = cutsceneData.name;
			foreach(CutsceneCommandData commandData in cutsceneData.commandDataList) {
				CutsceneCommand command = cutsceneCommandFactory.Create(commandData.commandType.ToString());
				command.commandData = commandData;
				command.cutsceneName = cutsceneName;
				cutscene.commandList.Add(command);
			}
		} 
		return cutscene;
	}

	/// <summary>
	/// Same build as the name overload, except that each command's cutsceneName is taken from the
	/// data's own name.
	/// </summary>
	public Cutscene GetCutscene (CutsceneData cutsceneData) {
		Cutscene cutscene = null;
		if (cutsceneData != null) {
			cutscene = new Cutscene();
			cutscene.CutSceneId = cutsceneData.name;
			foreach(CutsceneCommandData commandData in cutsceneData.commandDataList) {
				CutsceneCommand command = cutsceneCommandFactory.Create(commandData.commandType.ToString());
				command.commandData = commandData;
				command.cutsceneName = cutsceneData.name;
				cutscene.commandList.Add(command);
			}
		} 
		return cutscene;
	}

	public IPromise PlayCutsceneByName(string cutsceneName) {
		var cutscene = GetCutscene(cutsceneName);
		if (cutscene != null) {
			// If a cutscene is already held, SetCutScene keeps it and StartCutscene then acts on
			// that one, rejecting when it is not Idle.
			SetCutScene(cutscene);
			return StartCutscene();
		} else {
			// An unknown name resolves at once, so callers can chain on it as if an empty cutscene
			// had run.
			return Promise.Resolved();
		}
	}

	public IPromise PlayCutSceneByData(CutsceneData cutsceneData) {
		var cutscene = GetCutscene(cutsceneData);
		// Null data gives a null cutscene here, and StartCutscene then rejects unless another
		// cutscene is already held.
		SetCutScene(cutscene);
		return StartCutscene();
	}

	/// <summary>
	/// Returns false and leaves the slot unchanged when a cutscene is already held.
	/// </summary>
	public bool SetCutScene (Cutscene cutscene) {
		if(currentCutscene != null)	{
			return false;
		}

		currentCutscene = cutscene;
		return true;
	}

	public IPromise StartCutscene() {

		if (currentCutscene == null) {
			return Promise.Rejected(new Exception() { Source = "CutsceneManager.StartCutscene Current Cutscene is null" });
		}

		// Only an Idle cutscene is started; a Started or Paused one gives a rejected promise and
		// is not restarted.
		if (currentCutscene.CurrentState == Cutscene.State.Idle) {
			UnityEngine.Debug.Log("CutsceneManager cutscene started : " + currentCutscene.CutSceneId);
			BeforeCutsceneStart();
			var p = currentCutscene.Start();
			// A rejected cutscene is cleared too, so later cutscenes can start and item
			// interaction comes back.
			p.Then(OnCutsceneComplete, e => OnCutsceneComplete());
			return p;
		} else {
			return Promise.Rejected(new Exception() { Source = "CutsceneManager.StartCutscene Current CutsceneState is not Idle" });
		}	
	}

	void OnCutsceneComplete () {
		UnityEngine.Debug.Log ("CutScene Completed");
		currentCutscene = null;
		AfterCutsceneComplete();            
	}

	public bool PauseCutscene() {
		if (currentCutscene == null) {
			return false;
		}
		if (currentCutscene.CurrentState == Cutscene.State.Started) {
			UnityEngine.Debug.Log("CutsceneManager cutscene paused : " + currentCutscene.CutSceneId );
			currentCutscene.Pause();
			return true;
		} else {
			return false;
		}
	}

	public bool ResumeCutscene () {
		if (currentCutscene == null) {
			return false;
		}
		if (currentCutscene.CurrentState == Cutscene.State.Paused) {
			UnityEngine.Debug.Log("CutsceneManager cutscene resumed : " + currentCutscene.CutSceneId);
			currentCutscene.Resume();
			return true;
		}
		return false;
	}

	private void BeforeCutsceneStart () {
		cutsceneSignal.Fire(true);
		ItemInteractionManager.Instance.IsEnabled = false;
	}

	private void AfterCutsceneComplete () {
		cutsceneSignal.Fire(false);
		ItemInteractionManager.Instance.IsEnabled = true;
	}

	public bool IsAnyCutsceneRunning () {
		return (currentCutscene != null);
	}
}
