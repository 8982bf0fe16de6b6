/*
 * Plays the UI click through one persistent UISounds object. The first one awakened becomes
 * Instance and survives scene loads, and PlayClick creates one from the "UISounds" resource if
 * none exists.
 */
using UnityEngine;

public class UISounds : MonoBehaviour {

	private static UISounds Instance = null;

	public AudioSource audioSource;

	public static void PlayClick()
	{
		if(Sounds.SoundEnabled)
		{
			if(Instance == null)
			{
				LoadInstance();
			}

			Instance.PlayWithAudioSource("Sounds/click");
		}
	}

	static void LoadInstance()
	{
		GameObject gui = (GameObject) Instantiate(Resources.Load<GameObject>("UISounds"));
		Instance = gui.GetComponent<UISounds>();
		DontDestroyOnLoad(gui);
	}

	void Play(string clipName)
	{
		AudioClip clip = Resources.Load<AudioClip>(clipName);
		audioSource.PlayOneShot(clip);
	}

	void PlayWithAudioSource(string clipName)
	{
		AudioClip clip = Resources.Load<AudioClip>(clipName);
		// Setting the clip and calling Play restarts the source, so rapid clicks cut each other
		// off instead of overlapping.
		Instance.audioSource.clip = clip;
		audioSource.Play();
	}

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}
}
