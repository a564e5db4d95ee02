/*
 * Marks a method with a name and a persistent flag; the one-argument constructor leaves Persistent
 * false.
 */
using UnityEngine;
using System;

[AttributeUsage(AttributeTargets.Method, Inherited = true)]
public class PrefabAttribute : Attribute {

	public readonly string Name;
	public readonly bool Persistent;
	
	public PrefabAttribute(string Name, bool Persistent) {
		this.Name = Name;
		this.Persistent = Persistent;
	}

	public PrefabAttribute(string Name) {
		this.Name = Name;
		this.Persistent = false;
	}
}
