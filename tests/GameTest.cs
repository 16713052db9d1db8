using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh run of the game: its own empty PlayerPrefs file, an empty scene,
/// and the game's static state (GameData.instance, LevelData, singletons) as a new process has it.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".prefs");

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
		Relaunch();
		EngineHost.ThrowScriptExceptions = true;
		EngineHost.Seed(1);
	}

	public virtual void Dispose()
	{
		EngineHost.Reset();
		File.Delete(prefsFile);
	}

	/// <summary>
	/// A later run: the scene is emptied, PlayerPrefs are read back from the file, every static
	/// field of the game and of the plugin stand-ins is put back as it was at process start, and
	/// GameData reads the saved data anew.
	/// </summary>
	protected static void Relaunch()
	{
		EngineHost.Reset();
		if (initialStatics == null) {
			initialStatics = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Type type in StatefulTypes()) {
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (!field.IsLiteral) {
						initialStatics.Add(new KeyValuePair<FieldInfo, object>(field, Copy(field.GetValue(null))));
					}
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> saved in initialStatics) {
			object current = saved.Key.GetValue(null);
			if (current is IList list && saved.Value is IList items && !list.IsFixedSize) {
				list.Clear();
				foreach (object item in items) list.Add(item);
			} else if (current is Array array && saved.Value is Array elements && array.Length == elements.Length) {
				Array.Copy(elements, array, array.Length);
			} else if (current is IDictionary map && saved.Value is IDictionary entries) {
				map.Clear();
				foreach (DictionaryEntry entry in entries) map.Add(entry.Key, entry.Value);
			} else if (!saved.Key.IsInitOnly) {
				saved.Key.SetValue(null, saved.Value);
			}
		}
		GameData.instance = null;
		GameData.instance = (GameData)Activator.CreateInstance(typeof(GameData), true);
	}

	private static List<KeyValuePair<FieldInfo, object>> initialStatics;

	private static IEnumerable<Type> StatefulTypes()
	{
		foreach (Type type in typeof(GameData).Assembly.GetTypes()) {
			if (!type.ContainsGenericParameters) yield return type;
		}
		foreach (Type type in typeof(EngineHost).Assembly.GetTypes()) {
			if (!type.ContainsGenericParameters && (type.Namespace == null || !type.Namespace.StartsWith("UnityEngine") || type.Namespace == "UnityEngine.Advertisements")) yield return type;
		}
	}

	private static object Copy(object value)
	{
		if (value is Array array) return array.Clone();
		if (value is IDictionary map) return new Hashtable(map);
		if (value is IList list) return new ArrayList(list);
		return value;
	}

	/// <summary>A scene object, under parent if given, with the named components added.</summary>
	protected static GameObject Make(string name, GameObject parent = null, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		foreach (Type type in components) {
			go.AddComponent(type);
		}
		return go;
	}

	/// <summary>An inactive object, as a scene holds it before something shows it.</summary>
	protected static GameObject Hidden(string name, GameObject parent, params Type[] components)
	{
		GameObject go = Make(name, parent, components);
		go.SetActive(false);
		return go;
	}

	/// <summary>A child object carrying one component of type T.</summary>
	protected static T Add<T>(string name, GameObject parent = null) where T : Component
	{
		return Make(name, parent).AddComponent<T>();
	}

	/// <summary>Sets a private or public field of a script, as the scene file would.</summary>
	protected static void Set(object target, string field, object value)
	{
		Field(target, field).SetValue(target, value);
	}

	/// <summary>Reads a private or public field of a script.</summary>
	protected static T Get<T>(object target, string field)
	{
		return (T)Field(target, field).GetValue(target);
	}

	/// <summary>The named instance field, declared on the script's class or a base class.</summary>
	private static FieldInfo Field(object target, string name)
	{
		for (Type type = target.GetType(); ; type = type.BaseType) {
			FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (field != null) {
				return field;
			}
		}
	}

	/// <summary>The engine loop: the given number of frames of 0.02 s.</summary>
	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++) {
			EngineHost.Step(0.02f);
		}
	}

	/// <summary>The alert prefab that the menus load by name, with its label.</summary>
	protected static void RegisterAlert()
	{
		GameObject alert = EngineHost.NewPrefab("Alert");
		GUIAlert script = alert.AddComponent<GUIAlert>();
		script.loading = Make("loading", alert);
		script.texto = Add<UILabel>("texto", alert);
		script.close = Make("close", alert);
	}
}
