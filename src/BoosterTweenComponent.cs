/*
 * Flies a booster icon from where it spawns to the scene's play button, then removes itself.
 * SetTween stores the play button's position, Button and Animator and picks the sprite for the
 * booster type. Start reads those fields, disables the button and runs one DOTween sequence. The
 * vertical and horizontal moves run side by side after a start delay; when the vertical move ends,
 * the button gets the "BoosterAdd" trigger and is re-enabled, and after a final delay the object
 * is destroyed.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Match3;
using FluxCore;

public class BoosterTweenComponent : MonoBehaviour
{
    public Sprite hammer;
    public Sprite rainbowHammer;
    public Sprite rainbow;
    public Sprite bombAndFirework;
    public Sprite doublePlanes;
    public Image image;

    private BoosterType boosterType;
    private Vector3 target;
    private Button playButton;
    private Animator playButtonAnimator;
    public Ease xEaseType = Ease.InSine;
    public Ease yEaseType = Ease.Linear;
    public float startInterval = .5f;
    public float easeTime = .75f;
    public float endInterval = .5f;

    /// <summary>
    /// SetTween must run before this, because playButton and target are set only there. With the
    /// default values the whole sequence lasts 0.5 + 0.75 + 0.5 = 1.75 seconds.
    /// </summary>
    private void Start()
    {
        var rectTrans = transform.GetComponent<RectTransform>();
        playButton.enabled = false;

        DOTween.Sequence()
                .PrependInterval(startInterval)
                .Append(rectTrans.DOMoveY(target.y, easeTime).SetEase(yEaseType).OnComplete(() =>
                {
                    // The button is re-enabled only inside this check, so it stays disabled when
                    // there is no Hud.
                    if(SingletonComponent<SceneResourceHolder>.Instance.Hud != null)
                    { 
                        playButtonAnimator.SetTrigger("BoosterAdd");
                        playButton.enabled = true;
                    }
                }))
                .Insert(startInterval, rectTrans.DOMoveX(target.x, easeTime).SetEase(xEaseType))
                .AppendInterval(endInterval)
                .OnComplete(() =>
                {
                    Destroy(this.gameObject);
                });
        
    }
    
    public void SetTween(BoosterType boosterType)
    {
        this.boosterType = boosterType;
        this.target = SingletonComponent<SceneResourceHolder>.Instance.GetGameObjectOnScene("PlayButton").transform.position;
        this.playButtonAnimator = SingletonComponent<SceneResourceHolder>.Instance.GetGameObjectOnScene("PlayButton").GetComponent<Animator>();
        this.playButton = SingletonComponent<SceneResourceHolder>.Instance.GetGameObjectOnScene("PlayButton").GetComponent<Button>();
        // A booster type with no case here keeps the sprite the prefab already has.
        switch (boosterType)
        {
            case BoosterType.Hammer:
                image.sprite = hammer;
                break;
            case BoosterType.RainbowHammer:
                image.sprite = rainbowHammer;
                break;
            case BoosterType.Rainbow:
                image.sprite = rainbow;
                break;
            case BoosterType.DoublePlanes:
                image.sprite = doublePlanes;
                break;
            case BoosterType.BombAndFirework:
                image.sprite = bombAndFirework;
                break;
        }
    }
}
