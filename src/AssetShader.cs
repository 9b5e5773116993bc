/*
 * Serializable pair naming an object and the shader to apply to it; the default constructor leaves
 * both empty so a serializer can create it.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AssetShader
{
	//shader 적용할 object이름
	public string objectName;

	//적용할 shader
	public string shaderName;

	//생성자
	public AssetShader()
	{
		objectName = string.Empty;
		shaderName = string.Empty;
	}
	public AssetShader(string _objectName, string _shaderName)
	{
		objectName = _objectName;
		shaderName = _shaderName;
	}

}
