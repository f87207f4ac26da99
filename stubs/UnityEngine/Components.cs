// A stand-in for the Unity engine, written from this project's calls: the HUD, camera, sound, rendering and particles.
// Nothing is drawn or heard; each keeps the state that the scripts set.

namespace UnityEngine
{
	public class GUIText : Behaviour
	{
		public string text = "";
		public Vector2 pixelOffset;
	}

	public class GUITexture : Behaviour
	{
		public Texture2D texture;
		public Rect pixelInset;
	}

	/// <summary>A blank placeholder for the art.</summary>
	public class Texture2D : Object
	{
		public Texture2D(int width, int height) { }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
	}

	public class AudioSource : Behaviour
	{
		public bool loop, isPlaying;
		public void Play() => isPlaying = true;
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Material() { }
		public Material(Material source) { name = source?.name; color = source?.color ?? Color.white; }
	}

	public class Renderer : Behaviour
	{
		public Material sharedMaterial;
		Material own;

		/// <summary>Hands out the renderer's own copy of its material, as the engine does.</summary>
		public Material material
		{
			get => own ??= sharedMaterial = new Material(sharedMaterial);
			set { sharedMaterial = value; own = null; }
		}
	}

	public class LineRenderer : Renderer
	{
		public readonly Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
	}

	/// <summary>Where the host turns collision on, the first collider along its forward within reach gets OnParticleCollision each frame while it plays.</summary>
	public class ParticleSystem : Component
	{
		public float startLifetime = 1;
		public bool isPlaying, collisionEnabled;
		public float reach;
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
		public int particleCount;
		public void Emit() => particleCount++;
	}
}
