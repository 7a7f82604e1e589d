/*
 * Plist value kinds coded 0 to 5, String first and Dictionary last.
 */
using System;

public enum ISD_PlistValueTypes : int 
{
	String = 0,
	Integer = 1,
	Float = 2,
	Boolean = 3,
	Array = 4,
	Dictionary = 5
}
