// Stand-in for EZ GUI's animation class; only its easing kinds are used.
public class EZAnimation
{
	public enum EASING_TYPE
	{
		Spring
	}
}
