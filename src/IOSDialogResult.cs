//--------------------------------------
//  PUBLIC TYPES
//--------------------------------------

public enum IOSDialogResult : int {
	YES = 0,
	NO = 1, 
	/// <summary>
	/// RATED, REMIND and DECLINED extend YES and NO with the values 2 to 4.
	/// </summary>
	RATED = 2, 
	REMIND =  3,
	DECLINED = 4,
}
