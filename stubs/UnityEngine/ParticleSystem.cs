// Stand-in for Unity's ParticleSystem: keeps its settings and whether it plays; draws nothing.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool playOnAwake = true;
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public float startSize = 1f;
		public float startLifetime = 5f;
		public Color startColor = Color.white;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear(bool withChildren) { }

		void OnEnable() { if (playOnAwake) isPlaying = true; }
	}
}
