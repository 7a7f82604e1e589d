using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A DevConsole command: gets the words typed after its name and returns the lines to print, or
/// null to print nothing.
/// </summary>
public delegate List<GUIContent> TheCommand(string[] args);
