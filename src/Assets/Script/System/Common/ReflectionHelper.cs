/*
 * Creates an object by full type name from the executing assembly using its parameterless
 * constructor. It logs and returns default(T) when the type is missing or when construction or the
 * cast to T fails.
 */
using System;
using System.Reflection;
using UnityEngine;

public static class ReflectionHelper
{
	//反射得到指定类型的对象
	public static T CreateInstance<T>(string fullName)
	{
		try
		{
			Assembly assembly = null;
			assembly = Assembly.GetExecutingAssembly();
			Type type = assembly.GetType(fullName);
			if (type == null)
			{
				Debug.LogWarningFormat("Can't find Type: " + fullName);
				return default(T);
			}
			else
			{
				return (T)Activator.CreateInstance(type);
			}
		}
		catch
		{
			Debug.Log("类型转换错误: " + fullName);
			return default(T);
		}
	}
}
