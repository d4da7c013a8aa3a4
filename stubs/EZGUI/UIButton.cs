// Stand-in for EZ GUI's button: keeps its input delegates; the host taps it (nothing is drawn).
using UnityEngine;

public class UIButton : MonoBehaviour, IUIObject
{
	private EZInputDelegate inputDelegate;

	public void AddInputDelegate(EZInputDelegate iDelegate)
	{
		inputDelegate += iDelegate;
	}

	// The host's tap: every delegate gets a TAP aimed at this button.
	public void Tap()
	{
		POINTER_INFO ptr = new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP, targetObj = this };
		if (inputDelegate != null)
			inputDelegate(ref ptr);
	}
}
