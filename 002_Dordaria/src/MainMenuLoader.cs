/*
 * Holds two serialized cameras and a coroutine that yields at the end of each of thirty frames.
 */
using System.Collections;
using UnityEngine;

public class MainMenuLoader :MonoBehaviour
{
	[SerializeField]
	private Camera cam;
	[SerializeField]
	private Camera cam2;
	

	private IEnumerator firstanimation()
	{
		for (int i = 0; i < 30; i++)
		{
			yield return new WaitForEndOfFrame();
		}

	}
}
