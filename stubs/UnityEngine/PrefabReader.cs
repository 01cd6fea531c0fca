// Stand-in for the engine's prefab assets: a prefab is a plain JSON file
// {"name","tag","layer","active","position","rotation","scale","components":[{"type":..., field: value}],"children":[...]}
// read into a GameObject hierarchy that stays out of the scene until it is instantiated.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	static class PrefabReader
	{
		internal static GameObject Read(string _json)
		{
			bool was = EngineHost.CreatingAsset;
			EngineHost.CreatingAsset = true;
			try { return Build(JsonDocument.Parse(_json).RootElement, null); }
			finally { EngineHost.CreatingAsset = was; }
		}

		static GameObject Build(JsonElement _e, Transform _parent)
		{
			GameObject go = new GameObject(_e.GetProperty("name").GetString());
			JsonElement v;
			if (_e.TryGetProperty("tag", out v)) go.tag = v.GetString();
			if (_e.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
			if (_e.TryGetProperty("active", out v)) go.m_ActiveSelf = v.GetBoolean();
			if (_parent != null) go.transform.SetParentRaw(_parent);
			if (_e.TryGetProperty("position", out v)) go.transform.localPosition = Vec(v);
			if (_e.TryGetProperty("rotation", out v)) { Vector3 r = Vec(v); go.transform.localRotation = Quaternion.Euler(r.x, r.y, r.z); }
			if (_e.TryGetProperty("scale", out v)) go.transform.localScale = Vec(v);
			if (_e.TryGetProperty("components", out v))
				foreach (JsonElement c in v.EnumerateArray())
				{
					Component comp = go.AddComponent(TypeByName(c.GetProperty("type").GetString()));
					foreach (JsonProperty p in c.EnumerateObject())
					{
						if (p.Name == "type") continue;
						// A JSON field the component lacks makes First throw here, where Unity's
						// serializer skips unknown fields.
						FieldInfo f = Cloner.SerializedFields(comp.GetType()).First(x => x.Name == p.Name);
						f.SetValue(comp, JsonUtility.FromElement(p.Value, f.FieldType));
					}
				}
			if (_e.TryGetProperty("children", out v))
				foreach (JsonElement c in v.EnumerateArray()) Build(c, go.transform);
			return go;
		}

		static Vector3 Vec(JsonElement _e) { return new Vector3(_e[0].GetSingle(), _e[1].GetSingle(), _e[2].GetSingle()); }

		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		internal static Type TypeByName(string _name)
		{
			Type t;
			if (s_Types.TryGetValue(_name, out t)) return t;
			t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
				.FirstOrDefault(x => x.Name == _name && typeof(Component).IsAssignableFrom(x));
			if (t == null) throw new Exception("No component type " + _name);
			return s_Types[_name] = t;
		}
	}
}
