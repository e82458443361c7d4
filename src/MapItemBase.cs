/*
 * Component on a map item that finds and caches the MapItemVisualController among its children,
 * inactive ones included.
 */
using UnityEngine;

    public class MapItemBase:MonoBehaviour {

        private MapItemVisualController visualController;

        private void Awake()
        {
            visualController = this.gameObject.GetComponentInChildren<MapItemVisualController>(true);
        }

        public MapItemVisualController VisualController {
            // Looks again when the cache is empty, for example if the property is read before
            // Awake has run.
            get{
                if (visualController == null){
                    visualController = this.gameObject.GetComponentInChildren<MapItemVisualController>(true);
                }
                return visualController;
            }
        }
    }
