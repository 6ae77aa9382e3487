/*
 * A MonoBehaviour that offers a PlaySoundEffect entry point taking a path string.
 */
using UnityEngine;

public class SoundEffect : MonoBehaviour {

	public void PlaySoundEffect(string path)
	{
	}
}
