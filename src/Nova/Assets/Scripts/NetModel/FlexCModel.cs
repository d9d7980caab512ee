/*
 * Stores arbitrary key/value pairs set through SetValueForKey in a dictionary created on first
 * write, and reads them back as a string or an int. A missing key, or a null value for
 * StringValue, yields string.Empty.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine.Scripting;
using System;

public class FlexCModel : CModel
{
	private Dictionary<string, System.Object> _data;

	public FlexCModel ()
	{
	}
	
	public override void SetValueForKey (string key, System.Object val)
	{
		if (_data == null) {
			_data = new Dictionary<string, System.Object> ();
		}
		_data[key] = val; 
	}

	public string StringValue(string key)
	{
		object obj;
		if (_data != null && _data.TryGetValue (key, out obj) && obj != null) {
			return obj.ToString();
		} else {
			return string.Empty;
		}
	}

	/// <summary>
	/// A missing key gives 0, but a key that is present is handed to Utils.CheckInt even when its
	/// stored value is null.
	/// </summary>
	public int IntValue(string key)
	{
		object obj;
		if (_data != null && _data.TryGetValue (key, out obj)) {
			return Utils.CheckInt(obj);
		} else {
			return 0;
		}
	}
}
