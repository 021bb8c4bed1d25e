using System;
using System.Linq;
using System.Reflection;
using MIVEFEN.Other.Info;
using UnityEngine;

/// <summary>
/// The scenes' builders: each creates the objects that its scene's code reads and wires their
/// public fields, as the scene file would.
/// </summary>
public static class Scenes
{
	static readonly MethodInfo LoadMethod = typeof(Resources).GetMethods().First(method => method.Name == "Load" && method.IsGenericMethodDefinition);

	public static void Register()
	{
		EngineLoop.RegisterScene("Loader", BuildLoader);
		EngineLoop.RegisterScene("AdWordsTest", () => Add<AdWordsTest>("AdWordsTest"));
	}

	/// <summary>
	/// The loading screen: its message, its bar and the privacy policy dialog.
	/// </summary>
	static void BuildLoader()
	{
		var loader = new GameObject("Loader");
		Child<TextMesh>(loader, "waitLabel");
		new GameObject("bar").transform.parent = loader.transform;
		Add<PrivacyPolicy>("privacyPolicy");
	}

	static T Add<T>(string name) where T : Component
	{
		return Fill(new GameObject(name).AddComponent<T>());
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		var child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child.GetComponent<T>() ?? child.AddComponent<T>();
	}

	/// <summary>
	/// Gives every public display field that is still unset a blank child named after the field,
	/// as the scene's placeholders.
	/// </summary>
	public static T Fill<T>(T component) where T : Component
	{
		foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (field.GetValue(component) as UnityEngine.Object != null)
				continue;
			Type type = field.FieldType;
			if (type.Assembly != typeof(GameObject).Assembly || !typeof(UnityEngine.Object).IsAssignableFrom(type) || type.IsAbstract)
				continue;
			object value;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				var child = new GameObject(field.Name);
				child.transform.parent = component.transform;
				value = type == typeof(GameObject) ? child : type == typeof(Transform) ? child.transform
					: typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(child, null);
			}
			else
			{
				value = LoadMethod.MakeGenericMethod(type).Invoke(null, new object[] { field.Name });
			}
			field.SetValue(component, value);
		}
		return component;
	}
}
