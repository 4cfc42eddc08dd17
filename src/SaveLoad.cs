/*
 * Writes the TrickManager game state to a binary file under the persistent data path and reads it
 * back, with a PlayerPrefs flag recording that a save exists. Load returns null unless the flag is
 * set and the file also exists. DestroySavedGame clears only the flag and leaves the file in
 * place. Reading goes through a binder that rejects any type outside a fixed allow list.
 */
using UnityEngine;
using System;

using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public static class SaveLoad
{
	const string SAVE_FILE_NAME = "/savedGames.gd";
	const string PREFS_IS_GAME_SAVED = "IsGameSaved";

	public static void Save()
	{
		BinaryFormatter bf = new BinaryFormatter();
		using(FileStream file = File.Create(Application.persistentDataPath + SAVE_FILE_NAME))
			bf.Serialize(file, TrickManager.SharedInstance().getTrickManagerData());

		//store the fact that at least one game has been saved
		PlayerPrefs.SetInt(PREFS_IS_GAME_SAVED, 1);
		PlayerPrefs.Save();
	}

	public static TrickManagerData Load()
	{
		TrickManagerData data = null;
		if(isGameSaved() && File.Exists(Application.persistentDataPath + SAVE_FILE_NAME))
		{
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new SaveDataBinder();
			using(FileStream file = File.Open(Application.persistentDataPath + SAVE_FILE_NAME, FileMode.Open))
				data = (TrickManagerData)bf.Deserialize(file);
		}	
		return data;
	}

	public static void DestroySavedGame()
	{
		// Only the flag is reset, so Load ignores the old file until the next Save sets the flag
		// again.
		PlayerPrefs.SetInt(PREFS_IS_GAME_SAVED, 0);
		PlayerPrefs.Save();
	}

	public static bool isGameSaved()
	{
		return PlayerPrefs.GetInt(PREFS_IS_GAME_SAVED, 0)==1?true:false;
	}

	// Only lets the saved game's own data types and plain collections be read back
	sealed class SaveDataBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			// The name is resolved as the stream records it; a name that cannot be loaded gives
			// null and is rejected like a disallowed type.
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if(type == null || !IsAllowed(type))
				throw new SerializationException("Type not allowed in saved game: " + typeName);
			return type;
		}

		/// <summary>
		/// Arrays are judged by their element type and generic types by each argument, so int[] and
		/// List&lt;int[]&gt; pass, while delegates never do. The game's own assembly is allowed as
		/// a whole; from the core library, only primitives, enums, string and
		/// System.Collections.Generic types pass.
		/// </summary>
		static bool IsAllowed(Type type)
		{
			if(type.IsArray)
				return IsAllowed(type.GetElementType());
			if(typeof(Delegate).IsAssignableFrom(type))
				return false;
			if(type.IsGenericType)
			{
				foreach(Type arg in type.GetGenericArguments())
					if(!IsAllowed(arg))
						return false;
			}
			if(type.Assembly == typeof(TrickManagerData).Assembly)
				return true;
			if(type.Assembly != typeof(object).Assembly)
				return false;
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type.Namespace == "System.Collections.Generic";
		}
	}
}
