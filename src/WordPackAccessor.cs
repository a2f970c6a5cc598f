using System;
using UnityEngine;

[Serializable]
public class WordPackAccessor
{
	public string name;
	public string localeKey;
	/// <summary>
	/// The pack's art is missing: a blank texture.
	/// </summary>
	public Texture displayTexture = new Texture();
}
