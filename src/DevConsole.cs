/*
 * Provides a small text console inside the debug panel, matching each typed line by its first word
 * against registered commands whose callbacks return lines to print. Pressing Enter in the field
 * only sets a flag during the GUI pass. LateUpdate then trims history and output to their caps,
 * runs the trimmed input and clears the field. The help and clear commands are registered afresh
 * on every OnEnable.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class DevConsole : DevMonoBehaviour 
{
	private const string INPUTTEXT	= "CommandInputArea";
	
	private bool runCommand = false;
	
	private Vector2 mScroll = Vector2.zero;
	private string commandInput = string.Empty;
	
	public int maxHistory = 3;
	private List<string> history = new List<string>();
	
	public int maxOutput = 100;
	private List<GUIContent> output = new List<GUIContent>();

	private List<EachCommand> magicBook = new List<EachCommand>();
	
	public override void OnEnable()
	{
		base.OnEnable();
		this.useGUILayout = false;
		
		magicBook.Clear();
		PreloadCommand();
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
		ClearOutput(new string[0]);
	}
	
	public override void HandleDebugGUI ()
	{
		base.HandleDebugGUI();
		GUI.SetNextControlName("CommandInputArea");
		commandInput = GUILayout.TextField( commandInput);
		
		mScroll = GUILayout.BeginScrollView( mScroll);
		// Output is drawn from the end, so the newest lines appear at the top.
		for(int i= output.Count -1; i >= 0; i --)
		{
			GUILayout.Label( output[i], GUILayout.ExpandWidth(false));
		}
		GUILayout.EndScrollView();
		
		if( GUI.GetNameOfFocusedControl() == INPUTTEXT)
		{
			if( Event.current.keyCode == KeyCode.KeypadEnter || Event.current.keyCode == KeyCode.Return){
				runCommand = true;
			}
		}
	}
	
	public void LateUpdate()
	{
		if( history.Count > maxHistory){
			// The oldest entries sit at the front, so 105 outputs with maxOutput 100 drop the
			// first 5.
			history.RemoveRange(0, history.Count - maxHistory);
		}
		
		if( output.Count > maxOutput){
			output.RemoveRange(0, output.Count - maxOutput);
		}
		
		if( !runCommand){
			return;
		}
		
		runCommand = false;
		CommandInputed( commandInput.Trim());
		commandInput = string.Empty;
	}
	
	private void CommandInputed( string _cmd)
	{
		if( _cmd.Length > 0)
		{
			history.Add( _cmd);
			// The echo is added before evaluation, so clear wipes its own echo too: ClearOutput
			// swaps in new lists and returns null, which adds nothing.
			output.Add( new GUIContent("> " + _cmd));
			var _rt = Eval(_cmd);
			if( _rt != null){
				output.AddRange( _rt);
			}
		}
	}
	
	/// <summary>
	/// Example: "Spawn a b" yields the name "spawn" and the parameters ["a", "b"], while a bare
	/// "help" leaves an empty remainder that splits into one empty string. The lookup compares
	/// against names that EachCommand stored trimmed and lowercased.
	/// </summary>
	private List<GUIContent> Eval( string _cmd)
	{
		// first word is command name
		string _firstWord = _cmd.Split(' ')[0].ToLower();
		// remain is parameters
		var _parameters = _cmd.Substring( _firstWord.Length).Trim().Split(' ');
		var _me = magicBook.Find( (EachCommand _obj) => _obj.name.Equals(_firstWord));
		if( _me == null){
			return new List<GUIContent>{ new GUIContent("Undefined Command, please type \"help\" for more information.")};
		}
		
		return _me.callback( _parameters);
	}
	
	public bool AddCommand( string _name, string _description, TheCommand _callback)
	{
		// A name that is already registered is logged and rejected, and the existing callback
		// stays in place.
		if( magicBook.Exists( (EachCommand _obj) => _obj.name == _name) ){
			Debug.LogWarning("DevConsole : command [" + _name + "] already existed.");
			return false;
		}
		var _newEach = new EachCommand(_name, _description, _callback);
		if( _newEach == null){
			Debug.LogWarning("DevConsole : command[" + _name + "] create fail.");
			return false;
		}
		magicBook.Add( _newEach);
		return true;
	}
	
	public bool DelCommand( string _name)
	{
		if( magicBook.Exists( (EachCommand _obj) => _obj.name == _name) ){
			magicBook.RemoveAll( (EachCommand _obj) => _obj.name == _name);
			return true;
		}
		return false;
	}
	
	private void PreloadCommand()
	{
		AddCommand("help", "list all command registe.", ListCommand);
		AddCommand("clear", "clear console result.", ClearOutput);
	}
	
	private List<GUIContent> ListCommand( string[] _args)
	{
		var gui = new List<GUIContent>();
		gui.Add( new GUIContent("==========================="));
		for(int i = 0; i < magicBook.Count; i ++){
			gui.Add( new GUIContent("[" + magicBook[i].name + "] = " + magicBook[i].description));
		}
		gui.Add( new GUIContent("==========================="));
		return gui;
	}
	
	private List<GUIContent> ClearOutput( string[] _args)
	{
		history = new List<string>();
		output = new List<GUIContent>();
		return null;
	}
}

[Serializable]
public class EachCommand
{
	public string name;
	public string description;
	public TheCommand callback;
	
	public EachCommand( string _name, string _description, TheCommand _callback)
	{
		// Names are normalized here so that Eval, which lowercases the first word, can match them.
		name = _name.Trim().ToLower();
		description = _description;
		callback = _callback;
	}
}
