/*
 * A MonoBehaviour with no members of its own beyond an empty constructor.
 */
using UnityEngine;

internal class CoroutineHost : MonoBehaviour
{
	public CoroutineHost()
	{

	}
}
