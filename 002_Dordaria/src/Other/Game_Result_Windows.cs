/*
 * An empty MonoBehaviour type with no fields or logic.
 */
namespace Dordaria.Other {
	using UnityEngine;

	public class Game_Result_Windows : MonoBehaviour
	{
	}
}
