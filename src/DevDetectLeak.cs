/*
 * Shows how many loaded objects exist for each runtime type, recounting them on every GUI pass.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DevDetectLeak : DevMonoBehaviour 
{
	bool sorting;
	
	public override void OnEnable()
	{
		base.OnEnable();
		this.useGUILayout = false;
	}
	
	public override void HandleDebugGUI ()
	{
		// Counts are keyed by full type name, such as UnityEngine.Transform, and rebuilt from
		// scratch on each call.
		var objs = FindObjectsOfType( typeof(UnityEngine.Object));
        var statistic = new Dictionary<string, int>();
        for (var i = 0; i < objs.Length; ++i)
        {
            var tag = objs[i].GetType().ToString();
            if (statistic.ContainsKey(tag)) statistic[tag]++;
            else statistic[tag] = 1;
        }

        var sortedResult = new List<KeyValuePair<string, int>>(statistic);
        
		// Render this Label board
		GUILayout.Box("Object Watcher :");
		sorting = GUILayout.Toggle( sorting, "Sorting");
		// While the toggle is on, entries are ordered by count, highest first, because the second
		// pair is compared to the first.
		if( sorting)
			sortedResult.Sort((firstPair, nextPair) => { return nextPair.Value.CompareTo(firstPair.Value); });
		
		for (var i = 0; i < sortedResult.Count; i++)
		{
			GUILayout.Label( sortedResult[i].Key + ": " + sortedResult[i].Value);
		}
		
	}
}
