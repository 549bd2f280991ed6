// Stand-in for Unity's built-in components (Unity engine): renderers, colliders, camera, particle system and audio source are
// plain components that keep their state and draw or play nothing.
namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
		public Material[] materials = { new Material() };
		public Material material { get { return materials[0]; } set { materials[0] = value; } }
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class SkinnedMeshRenderer : Renderer {}

	public class MeshFilter : Component {
		public Mesh sharedMesh;
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class BoxCollider : Collider {
		public Vector3 center, size = Vector3.one;
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3 }

	public class Camera : Behaviour {
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(.19f, .3f, .47f, 0);
		public float orthographicSize = 5;
		public Rect rect = new Rect(0, 0, 1, 1);
		// The first enabled camera tagged MainCamera in the scene.
		public static Camera main {
			get {
				foreach (var go in Engine.objects)
					if (!go.destroyed && go.tag == "MainCamera" && go.activeInHierarchy) {
						var c = go.GetComponent<Camera>();
						if (c && c.enabled) return c;
					}
				return null;
			}
		}
		// Orthographic projection from the camera's transform into its pixel rect.
		public Vector3 WorldToScreenPoint(Vector3 position) {
			var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float w = rect.width * Screen.width, h = rect.height * Screen.height;
			return new Vector3(rect.x * Screen.width + (p.x * h / (orthographicSize * w) + 1) * w / 2, rect.y * Screen.height + (p.y / orthographicSize + 1) * h / 2, p.z);
		}
	}

	public class ParticleSystem : Component {
		public float duration = 5, startSize = 1;
		public int particleCount { get { return 0; } }
		public void Play() {}
		public void Clear() {}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public void Play() {}
		public void Stop() {}
		public void PlayOneShot(AudioClip clip) {}
	}
}
