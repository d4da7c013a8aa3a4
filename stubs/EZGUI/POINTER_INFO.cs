// Stand-in for EZ GUI's pointer information handed to input delegates.
public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		TAP
	}

	public INPUT_EVENT evt;
	public IUIObject targetObj;
}
