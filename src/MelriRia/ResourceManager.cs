using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Loads a machine's prefabs and sounds from the folder named by its resource tag.
	/// </summary>
	public class ResourceManager
	{
		static ResourceManager _sharedManager = new ResourceManager();

		public static ResourceManager sharedManager
		{
			get { return _sharedManager; }
		}

		public GameObject LoadPrefab(string name, string tag)
		{
			return Resources.Load<GameObject>(tag + "/" + name);
		}

		public AudioClip LoadSound(string name, string tag)
		{
			return Resources.Load<AudioClip>(tag + "/" + name);
		}
	}

	public class SoundManager
	{
		static SoundManager _sharedManager = new SoundManager();

		public static SoundManager sharedManager()
		{
			return _sharedManager;
		}

		/// <summary>
		/// Plays the clip once on a temporary source, then removes it.
		/// </summary>
		public void playEffectAndDestroy(AudioClip clip)
		{
			GameObject effect = new GameObject("effect");
			effect.AddComponent<AudioSource>().PlayOneShot(clip);
			Object.Destroy(effect);
		}
	}
}
