// Stand-in for the Kiip rewards plugin: saving a moment finishes at once and hands out its reward content.
using System;

public class Kiip
{
	public class Content
	{
		public string momentId;
		public int quantity;

		public override string ToString()
		{
			return "Kiip.Content " + momentId + " x" + quantity;
		}
	}

	public static event Action<string> sessionFailedToStartEvent;
	public static event Action sessionStartedEvent;
	public static event Action<string> onSaveMomentFailedEvent;
	public static event Action onSaveMomentFinishedEvent;
	public static event Action<Content> onContentEvent;
	public static event Action onShowNotificationEvent;
	public static event Action onClickNotificationEvent;
	public static event Action onDismissNotificationEvent;
	public static event Action onShowModalEvent;
	public static event Action onDismissModalEvent;
	public static event Action onShowPoptartEvent;
	public static event Action onDismissPoptartEvent;

	// The reward pops up and is redeemed at once: one unit of content for the moment.
	public static void saveMoment(string iMomentId)
	{
		if (onSaveMomentFinishedEvent != null)
			onSaveMomentFinishedEvent();
		if (onShowPoptartEvent != null)
			onShowPoptartEvent();
		if (onContentEvent != null)
			onContentEvent(new Content { momentId = iMomentId, quantity = 1 });
		if (onDismissPoptartEvent != null)
			onDismissPoptartEvent();
	}
}
