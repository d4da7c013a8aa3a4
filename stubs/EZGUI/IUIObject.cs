// Stand-in for EZ GUI's interface of a UI control.
using UnityEngine;

public interface IUIObject
{
	GameObject gameObject { get; }
}
