/*
 * Attaches a webValueName string to a property; several may be stacked on one.
 */
using UnityEngine;
using System;

[AttributeUsage(AttributeTargets.Property,AllowMultiple = true)]
public class WebValueAttribute : Attribute {
	public WebValueAttribute()
		: base()
	{
		
	}

	public string webValueName
	{
		set;get;
	}
}
