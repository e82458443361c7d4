/*
 * Shows a single spinning loading panel, loaded from Resources under the canvas named MainCanvas.
 * Show creates it once and reactivates it afterwards, and Hide deactivates it. Deactivating stops
 * the rotation coroutine, and each enable restarts it from zero degrees.
 */
using System.Collections;
using System.Collections.Generic;
using FluxCore;
using UnityEngine;

public class LoadingPanel : MonoBehaviour
{
	static GameObject Instance;
	const string prefabPath = "Prefabs/MainUI/LoadingPanel";

    public const string DefaultCanvasName = "MainCanvas";

    static Transform _defaultCanvas;

    [SerializeField]
	protected float TurnPerSecond;

	[SerializeField]
	protected int Step;

	[SerializeField]
	protected Transform LoaderImage;

	void OnEnable()
	{
        StartCoroutine(TurnImage());
	}

	/// <summary>
	/// Turns the image in fixed clockwise steps. Example: Step 8 and TurnPerSecond 16 give 45
	/// degrees every 0.0625 seconds, which is one full turn every half second.
	/// </summary>
	IEnumerator TurnImage()
	{
		float angleStep = 360f / Step;

		Vector3 eulerAngle = Vector3.zero;
		LoaderImage.localEulerAngles = eulerAngle;

		WaitForSeconds waitStep = new WaitForSeconds(1f / TurnPerSecond);

		while (true)
		{
			eulerAngle.z -= angleStep;
			LoaderImage.localEulerAngles = eulerAngle;

			yield return waitStep;
		}
	}

    static Transform DefaultCanvas
    {
        get
        {
            // Unity treats a destroyed Transform as null, so the canvas is looked up again after
            // it is destroyed.
            if(_defaultCanvas == null)
            {
                _defaultCanvas = GameObject.Find(DefaultCanvasName).transform;
            }
            return _defaultCanvas;
        }
    }

	public static void Show()
	{
		if (Instance == null)
		{
			Instance = Instantiate(Resources.Load<GameObject>(prefabPath), DefaultCanvas);
		}

		Instance.SetActive(true);
	}

	public static void Hide()
	{
		if (Instance != null)
		{
			Instance.SetActive(false);
		}
	}
}
