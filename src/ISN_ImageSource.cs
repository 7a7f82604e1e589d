/*
 * Image source codes: library is 0, album 1, camera 2.
 */
using UnityEngine;

public enum ISN_ImageSource : int {
	Library = 0,
	Album = 1,
	Camera = 2,
}
