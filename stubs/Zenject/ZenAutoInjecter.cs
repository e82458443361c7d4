// Stand-in for Zenject's ZenAutoInjecter: a prefab made with plain Instantiate injects itself from the scene's container.
using UnityEngine;

namespace Zenject
{
	public class ZenAutoInjecter : MonoBehaviour
	{
		void Awake()
		{
			var context = Object.FindObjectOfType<SceneContext>();
			if (context != null && context.Container != null) context.Container.InjectGameObject(gameObject);
		}
	}
}
