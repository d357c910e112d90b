// Stand-in for the Unity editor's PrefabUtility (UnityEditor): saving a prefab registers a copy of the object as a
// Resources asset under the path after "Resources/" (without ".prefab"), and writes a file at the path that lists
// the saved hierarchy: each object's name and local position, one a line, indented by depth.
using System.IO;
using System.Text;
using UnityEngine;

namespace UnityEditor
{
	public static class PrefabUtility
	{
		public static GameObject CreatePrefab(string path, GameObject go)
		{
			int at = path.IndexOf("Resources/");
			string asset = Path.ChangeExtension(at < 0 ? path : path.Substring(at + "Resources/".Length), null);
			GameObject prefab = Host.RegisterAssetCopy(asset, go);
			StringBuilder text = new StringBuilder();
			Write(text, go.transform, 0);
			File.WriteAllText(path, text.ToString());
			return prefab;
		}

		static void Write(StringBuilder text, Transform t, int depth)
		{
			text.Append(' ', depth * 2).Append(t.name).Append(' ').Append(t.localPosition).AppendLine();
			foreach (Transform child in t) Write(text, child, depth + 1);
		}
	}
}
