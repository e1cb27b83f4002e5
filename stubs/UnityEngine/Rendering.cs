// Stand-in for the Unity engine (UnityEngine): Renderer, SpriteRenderer, Material, Sprite, Light and ParticleSystem.
// Nothing is drawn: these hold state only.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material ownMaterial;

		// Like Unity, the first read gives this renderer its own copy, so a clone never shares its original's material.
		public Material material
		{
			get
			{
				if (ownMaterial == null || ownMaterial.owner != this)
				{
					ownMaterial = ownMaterial == null ? new Material() : new Material(ownMaterial);
					ownMaterial.owner = this;
				}
				return ownMaterial;
			}
			set
			{
				ownMaterial = value;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Material : Object
	{
		public Color color = Color.white;
		internal Renderer owner;

		public Material() { }
		public Material(Material source) { color = source.color; name = source.name; }
	}

	public class Sprite : Object { }

	public class Light : Behaviour
	{
		public float intensity = 1f;
		public Color color = Color.white;
	}

	// Plays from the start (play on awake); Pause freezes it, Play resumes or restarts, Stop ends it.
	public class ParticleSystem : Component
	{
		bool playing = true;
		bool paused;

		public float emissionRate = 10f;
		public bool enableEmission = true;
		public float startSize = 1f;
		public int particleCount;

		public bool isPlaying { get { return playing; } }
		public bool isPaused { get { return paused; } }
		public bool isStopped { get { return !playing && !paused; } }

		public void Emit(int count) { particleCount += count; }

		ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>() : new[] { this };
		}

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem p in Systems(withChildren)) { p.playing = true; p.paused = false; }
		}

		public void Pause(bool withChildren = true)
		{
			foreach (ParticleSystem p in Systems(withChildren))
				if (p.playing) { p.playing = false; p.paused = true; }
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem p in Systems(withChildren)) { p.playing = false; p.paused = false; }
		}
	}
}
