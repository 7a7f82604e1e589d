/*
 * Picker modes are numbered from 1, so zero names no member.
 */
using UnityEngine;

public enum IOSDateTimePickerMode : int {
	Time = 1,
	Date = 2,
	DateAndTime = 3,
	CountdownTimer = 4
}
