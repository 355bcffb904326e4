/*
 * Replaces every ## in the label's current text with the value's string and assigns the result
 * through UILocalize's value.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
[AddComponentMenu("NGUI/UI/Localize with value")]
public class UILocalizeValue : UILocalize
{	
	public void setStringWithValue(System.Object _value)
	{
		UILabel labelComponent = gameObject.GetComponent<UILabel>();
		if( labelComponent != null )
		{
			string changeValue = labelComponent.text.Replace("##",_value.ToString());
			value = changeValue;
		}
	}
}
