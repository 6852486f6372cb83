/*
 * A popup type that adds nothing to PopupBase beyond an empty constructor.
 */
using UnityEngine;

public class PopupUpdateRequired : PopupBase
{
	public PopupUpdateRequired()
	{

	}
}
