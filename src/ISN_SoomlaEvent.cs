/*
 * Event codes 1 to 4. Zero, the default value, names no member.
 */
using UnityEngine;


public enum ISN_SoomlaEvent
{
	STARTED 	= 1,
	FINISHED 	= 2,
	CANCELLED 	= 3,
	FAILED 		= 4
}
