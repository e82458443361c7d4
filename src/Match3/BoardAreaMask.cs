/*
 * Resizes the board's mask along one axis and keeps its image aligned with the original
 * background.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3
{
    public class BoardAreaMask : MonoBehaviour
    {
        public RectTransform rectTransform;
        public Image image;
        public RectTransform originalBackgroundImage;
        public BackgroundFitter backgroundFitter;

        public void InitBg()
        {
            backgroundFitter.FitBackgroundImage();
        }
        
        public void Refresh(RectTransform.Axis axis, float size)
        {
            rectTransform.SetSizeWithCurrentAnchors(axis, size);
            // After the resize, the image's position and scale are copied from the original
            // background, so the image stays lined up with it.
            image.transform.position = originalBackgroundImage.transform.position;
            image.transform.localScale = originalBackgroundImage.transform.localScale;
        }
    }
}
