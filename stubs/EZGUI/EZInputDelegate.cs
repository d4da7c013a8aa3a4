// Stand-in for EZ GUI's input delegate of a UI control.
public delegate void EZInputDelegate(ref POINTER_INFO ptr);
