using UnityEngine;

namespace Match3
{
    /// <summary>Scales the background image so it covers its area, keeping its aspect, centred on it.</summary>
    public class BackgroundFitter : MonoBehaviour
    {
        public RectTransform area;
        public RectTransform image;
        public Vector2 imageSize = new Vector2(1080, 1920);

        public void FitBackgroundImage()
        {
            var size = area.rect.size;
            var scale = Mathf.Max(size.x / imageSize.x, size.y / imageSize.y);
            image.localScale = new Vector3(scale, scale, 1);
            image.position = area.position;
        }
    }
}
