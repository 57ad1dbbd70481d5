/*
 * Unity property attribute for fields, carrying lineNum, which is 20 unless the int constructor
 * sets it.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field, AllowMultiple=true, Inherited=true)]
public class TextViewAttribute : PropertyAttribute
{
	public readonly int lineNum = 20;
	
	public TextViewAttribute()
	{
	}
	public TextViewAttribute(int lineNum)
	{
		this.lineNum = lineNum;
	}
	
}
