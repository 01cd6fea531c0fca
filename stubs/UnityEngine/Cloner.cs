// Stand-in for the engine's Instantiate: clones a whole hierarchy with its components' serialized
// fields (public or [SerializeField]); references into the original hierarchy point at the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		internal static Object Clone(Object _original)
		{
			GameObject go = _original as GameObject ?? (_original as Component)?.gameObject;
			if (go == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(go, null, map);
			clone.name = go.name + "(Clone)";
			clone.transform.localPosition = go.transform.position;
			clone.transform.localRotation = go.transform.rotation;
			foreach (var pair in map.ToArray())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, 0);
			var components = map.Values.OfType<Component>().ToArray();
			foreach (Component c in components) EngineHost.ComponentAdded(c);
			return map[_original];
		}

		static GameObject CloneTree(GameObject _src, Transform _parent, Dictionary<Object, Object> _map)
		{
			bool asset = EngineHost.CreatingAsset;
			EngineHost.CreatingAsset = false;
			GameObject dst = new GameObject(_src.name);
			EngineHost.CreatingAsset = asset;
			dst.tag = _src.tag;
			dst.layer = _src.layer;
			dst.m_ActiveSelf = _src.activeSelf;
			_map[_src] = dst;
			Transform st = _src.transform, dt = dst.transform;
			_map[st] = dt;
			if (_parent != null) dt.SetParentRaw(_parent);
			dt.localPosition = st.localPosition;
			dt.localRotation = st.localRotation;
			dt.localScale = st.localScale;
			((RectTransform)dt).sizeDelta = ((RectTransform)st).sizeDelta;
			foreach (Component c in _src.Components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = dst;
				dst.m_Components.Add(n);
				_map[c] = n;
			}
			foreach (Transform child in st) CloneTree(child.gameObject, dt, _map);
			return dst;
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type _t)
		{
			for (Type t = _t; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly)
						yield return f;
		}

		static void CopyFields(object _src, object _dst, Dictionary<Object, Object> _map, int _depth)
		{
			foreach (FieldInfo f in SerializedFields(_src.GetType()))
			{
				object v = f.GetValue(_src);
				if (Copyable(f.FieldType)) f.SetValue(_dst, Copy(v, _map, _depth));
			}
		}

		static bool Copyable(Type _t)
		{
			return !typeof(Delegate).IsAssignableFrom(_t) && !(_t.IsGenericType && _t.GetGenericTypeDefinition() == typeof(Dictionary<,>));
		}

		static object Copy(object _v, Dictionary<Object, Object> _map, int _depth)
		{
			if (_v == null || _v is string || _v.GetType().IsPrimitive || _v.GetType().IsEnum) return _v;
			Object o = _v as Object;
			if (!ReferenceEquals(o, null)) { Object m; return _map.TryGetValue(o, out m) ? m : o; }
			Type t = _v.GetType();
			if (t.IsArray)
			{
				Array a = (Array)_v, r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), _map, _depth), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)_v) l.Add(Copy(e, _map, _depth));
				return l;
			}
			if (t.IsValueType || !t.IsSerializable || _depth > 8) return t.IsValueType ? _v : null;
			object n = Activator.CreateInstance(t, true);
			CopyFields(_v, n, _map, _depth + 1);
			return n;
		}
	}
}
