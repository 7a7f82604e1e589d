/// <summary>
/// Device idioms: phone 0, pad 1, undefined -1, so a default value reads as Phone.
/// </summary>
public enum ISN_InterfaceIdiom : int 
{
	Phone = 0,
	Pad = 1,
	Undefined = -1
}
