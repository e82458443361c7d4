/*
 * Signal fired with the new selection-mode flag and whether a cutscene is running; entering
 * selection also plays a sound, and IsInSelection reports the last mode set.
 */
using Zenject;
using com.calnero.sounds; 

public class SkinSelectionSignal : Signal<SkinSelectionSignal, bool, bool>{

	[Inject]
	private SoundManager soundManager; 

	public enum States{
		InSelection,
		Idle
	}

	public enum Trigger{
		InSelectionTrigger,
		IdleSelectionTrigger
	}

	private bool isInSelectionMode;

	/// <summary>
	/// The constructor is private, so instances cannot be built outside this class.
	/// </summary>
	private SkinSelectionSignal () {
	}

	public void EnterSelection (bool isAnyCutsceneRunning) {			
		isInSelectionMode = true;
		soundManager.PlaySound("10"); 
		base.Fire(isInSelectionMode, isAnyCutsceneRunning);
	}

	public void ExitSelection (bool isAnyCutsceneRunning) {
		isInSelectionMode = false;
		base.Fire(isInSelectionMode, isAnyCutsceneRunning);
	}

	public bool IsInSelection () {
		return isInSelectionMode;
	}
}
