/*
 * Builds a debug panel row for each configured prefab, with buttons to spawn copies, delete them
 * all or delete a single one. Each spawn is tracked in the setting's createdObject list.
 * HandleDebugGUI skips entries that have no prefab, and disabling the component destroys every
 * tracked instance and empties the lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DevComponentLoader : DevMonoBehaviour 
{
	[Range(0f, 100f)]
	public float rowHeightFix = 20f;
	public List<ScriptSetting> prefabLoader = new List<ScriptSetting>();
	
	[Serializable]
	public class ScriptSetting
	{
		public Component prefab;
		/// <summary>
		/// Spawn limit for this entry: 0 means no limit; otherwise Create stops once this many
		/// tracked copies exist.
		/// </summary>
		public int AllowCloned = 1;
		public Transform parent;
		public Transform spawnPoint;
		
		[HideInInspector]
		public Vector2 scroll = Vector2.zero;
		
		[HideInInspector]
		public List<GameObject> createdObject = new List<GameObject>();
	}
	
	public override void OnEnable()
	{
		base.OnEnable();
		this.useGUILayout = false;
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
		// Clear Memory
		for(int i= 0; i < prefabLoader.Count; i ++){
			for(int j = 0; j < prefabLoader[i].createdObject.Count; j ++){
				// Objects already destroyed elsewhere are passed over by the empty catch, and the
				// list is cleared either way.
				try{
					Destroy(prefabLoader[i].createdObject[j]);
				}
				catch{
					// missing reference ignore
				}
			}
			prefabLoader[i].createdObject.Clear();
		}
	}
	
	public override void HandleDebugGUI ()
	{
		for(int i= 0; i <prefabLoader.Count; i ++)
		{
			if(prefabLoader[i].prefab == null){
				continue;
			}
			
			EachComponent( prefabLoader[i]);
		}
		GUILayout.FlexibleSpace();
	}
	
	private void EachComponent( ScriptSetting _obj)
	{
		GUILayout.BeginHorizontal();
		GUILayout.Box( _obj.prefab.name);
		#region Spawn
		if( GUILayout.Button("Create", GUILayout.ExpandWidth(false))){
			Vector3 pos = Vector3.zero;
			Quaternion rot = Quaternion.identity;
			// use the spawn point if assigned.
			if( _obj.spawnPoint != null){
				pos = _obj.spawnPoint.position;
				rot = _obj.spawnPoint.rotation;
			}
			
			Component copyObj = _obj.prefab;
			// Example with AllowCloned 3 and two tracked copies: a third copy is spawned and named
			// with the suffix (Clone 003); with three tracked copies, the button does nothing.
			if( _obj.AllowCloned == 0 || _obj.AllowCloned > _obj.createdObject.Count){
				// spawn one and keep controlled with List
				Transform gameobj = Instantiate( copyObj, pos, rot) as Transform;
				// change name with tag 
				string nameTag = string.Format("(Clone {0:000})", _obj.createdObject.Count +1);
				gameobj.name = copyObj.name + nameTag;
				// parenting
				if( _obj.parent != null){
					gameobj.transform.parent = _obj.parent;
				}
				_obj.createdObject.Add( gameobj.gameObject);
			}
		}
		#endregion
		#region Kill
		if( GUILayout.Button("Delete All", GUILayout.ExpandWidth(false))){
			// kill created gameObject one by one
			for(int i = 0; i < _obj.createdObject.Count; i ++){
				DestroyImmediate( _obj.createdObject[i]);
			}
			_obj.createdObject.Clear();
		}
		#endregion
		GUILayout.EndHorizontal();
		
		// created object list
		if( _obj.createdObject.Count > 0)
		{
			// Each row gets rowHeightFix pixels, capped at 100 pixels: 3 rows at 20 give 60, while
			// 8 rows would give 160 and are capped at 100.
			float listHeight = Mathf.Min( _obj.createdObject.Count * rowHeightFix, 100f);
			_obj.scroll = GUILayout.BeginScrollView( _obj.scroll, GUILayout.MaxHeight( listHeight));
			// Walking backwards lets RemoveAt drop entries without shifting the ones still to
			// visit, and lists the newest spawn first; entries that compare equal to null, such as
			// objects destroyed outside this panel, are pruned here.
			for(int i = _obj.createdObject.Count -1; i >= 0; i --)
			{
				if( _obj.createdObject[i] != null){
					GUILayout.BeginHorizontal();
					GUILayout.Label( _obj.createdObject[i].name, GUILayout.ExpandWidth(false));
					if( GUILayout.Button("Delete", GUILayout.ExpandWidth(false))){
						DestroyImmediate( _obj.createdObject[i]);
						_obj.createdObject.RemoveAt(i);
						// Break right after removing so this pass draws no more rows; the
						// row's horizontal group is closed first.
						GUILayout.EndHorizontal();
						break;
					}
					GUILayout.EndHorizontal();
				}
				else{
					_obj.createdObject.RemoveAt(i);
				}
			}
			GUILayout.EndScrollView();
		}
		
		GUILayout.Space(1f);
	}
}
