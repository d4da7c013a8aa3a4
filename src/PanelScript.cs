/*
 * A panel that, when one of its OK, no or close buttons is tapped, runs that button's caller-set
 * delegate and then destroys itself. Start adds tap handlers only to buttons that are assigned.
 * The public action methods follow the same path when code closes the panel directly.
 */
using UnityEngine;

/// <summary>
/// An alert or confirmation panel: OK (yes), no and close call their delegates, then remove the
/// panel.
/// </summary>
public class PanelScript : MonoBehaviour
{
	/// <summary>
	/// Receives the panel itself, so a handler can read its parameter fields.
	/// </summary>
	public delegate void PanelButtonDelegate(PanelScript iPanelScript);

	public UIButton okButton;
	public UIButton noButton;
	public UIButton closeButton;

	public string title = string.Empty;
	public string description = string.Empty;
	public string okText = string.Empty;
	public string noText = string.Empty;

	public PanelButtonDelegate okDelegate;
	public PanelButtonDelegate noDelegate;
	public PanelButtonDelegate closeDelegate;

	public object parameter1;
	public object parameter2;
	public object parameter3;

	void Start()
	{
		if (okButton != null)
			okButton.AddInputDelegate(delegate(ref POINTER_INFO ptr) { if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) OkAction(); });
		if (noButton != null)
			noButton.AddInputDelegate(delegate(ref POINTER_INFO ptr) { if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) NoAction(); });
		if (closeButton != null)
			closeButton.AddInputDelegate(delegate(ref POINTER_INFO ptr) { if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) CloseAction(); });
	}

	public void OkAction()
	{
		Close(okDelegate);
	}

	public void NoAction()
	{
		Close(noDelegate);
	}

	public void CloseAction()
	{
		Close(closeDelegate);
	}

	void Close(PanelButtonDelegate iDelegate)
	{
		// The delegate runs before Destroy, which Unity applies at the end of the frame, so the
		// handler can still use the panel.
		if (iDelegate != null)
			iDelegate(this);
		Destroy(gameObject);
	}
}
