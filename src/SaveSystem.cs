using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Must be serializable for BinaryFormatter to write subclasses.
/// </summary>
[System.Serializable]
public class SaveClassBase
{
	public enum EPathPref { dataPath, persistentDataPath };

	public static string GetPath(EPathPref pp)
	{
		switch(pp)
		{
		case EPathPref.dataPath:
			return Application.dataPath;
		case EPathPref.persistentDataPath:
			return Application.persistentDataPath;
		default:
			// Unknown values give null, and the path then starts with "/".
			return null;
		}
	}

	// class helper functions
	// convenience methods to make our lives easier with reading or writing stats to text files
	
	// writes the given string 'contents' to the text file
	public static void SaveStringToTextFile(string filePathName, string contents, SaveClassBase.EPathPref pathpref)
	{
		string path = SaveClassBase.GetPath (pathpref) + "/"+filePathName;
		// Creates or overwrites the file; the directory must already exist.
		File.WriteAllText(path, contents);
	}
	
	// appends (writes to the end of the file) the given string 'contents' to the text file
	public static void AppendStringToTextFile(string filePathName, string contents, SaveClassBase.EPathPref pathpref)
	{
		string path = SaveClassBase.GetPath (pathpref) + "/"+filePathName;
		// Creates the file if it is missing.
		File.AppendAllText(path, contents);
	}
}

public class SaveSystem<T>{

	// only lets the save data's own types, primitives, arrays and generic collections be read back
	private sealed class SaveTypeBinder : SerializationBinder {
		private readonly Assembly allowedAssembly;

		public SaveTypeBinder(Assembly allowedAssembly){
			this.allowedAssembly = allowedAssembly;
		}

		public override Type BindToType(string assemblyName, string typeName){
			// throwOnError false returns null for unknown types, which then gets the same
			// exception as disallowed ones.
			Type type = Type.GetType(typeName + ", " + assemblyName, false);
			if (type == null || !IsAllowed(type)) {
				throw new SerializationException("Type not allowed in save data: " + typeName);
			}
			return type;
		}

		private bool IsAllowed(Type type){
			if (type.IsArray) {
				return IsAllowed(type.GetElementType());
			}
			if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)) {
				return true;
			}
			// Only generic collections from the core library, with every type argument checked
			// recursively.
			if (type.IsGenericType && type.Assembly == typeof(object).Assembly && type.Namespace == "System.Collections.Generic") {
				foreach (Type argument in type.GetGenericArguments()) {
					if (!IsAllowed(argument)) {
						return false;
					}
				}
				return true;
			}
			// Otherwise only types from the assembly that defines U.
			return type.Assembly == allowedAssembly;
		}
	}

	public bool Save(T saveGame, string name, SaveClassBase.EPathPref pathPref){
		BinaryFormatter bf = new BinaryFormatter();
		// FileMode.Create truncates an existing file first, so a failed Serialize leaves it partly
		// written.
		using (FileStream file = new FileStream(GetSavePath(pathPref, name), FileMode.Create)) {
			try {//If the path exists already, this will overwrite it, creating if it doesn't exist
				bf.Serialize(file, saveGame);
			} catch (Exception e) {
				Debug.LogError(e);
				return false;
			}
		}
		
		return true;
	}

	public U Load<U>(string name, SaveClassBase.EPathPref pathPref) where U : SaveClassBase{
		// A missing file, the wrong type (through "as") and a read failure all give null.
		if(!DoesSaveGameExist(pathPref, name)){
			return null;
		}
		
		BinaryFormatter bf = new BinaryFormatter();
		bf.Binder = new SaveTypeBinder(typeof(U).Assembly);
		using (FileStream file = new FileStream(GetSavePath(pathPref, name), FileMode.Open)) {
			try {
				return bf.Deserialize(file) as U;
			} catch (Exception) {
				return null;
			}
		}
	}

	public bool DeleteSaveGame(SaveClassBase.EPathPref pathPref, string name){
		try {
			// File.Delete does not throw for a missing file, so that case returns true.
			File.Delete(GetSavePath(pathPref, name));
		} catch(Exception) {
			return false;
		}
		return true;
	}

	public bool DoesSaveGameExist(SaveClassBase.EPathPref pathPref, string name){
		return File.Exists(GetSavePath(pathPref, name));
	}

	private string GetSavePath(SaveClassBase.EPathPref pathPref, string name) {
		// ".sav" is appended to the name, so callers pass the name without an extension.
		return Path.Combine(SaveClassBase.GetPath(pathPref), name + ".sav");
	}
}
