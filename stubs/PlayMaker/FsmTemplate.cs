// Stand-in for PlayMaker's FsmTemplate: an FSM read from a plain text file, src/Resources/<name>.txt, that Resources.Load(name, typeof(FsmTemplate)) hands to FromText.
//
// The format, one item a line ('#' starts a comment line; indentation is free):
//   start <State>                     the start state (default: the first state)
//   var <FsmType> <name> [= <value>]  a variable of the FSM: var FsmFloat speed = 2.5 / var FsmObject BulletManager1
//   state <Name>                      a state; the lines below it belong to it
//   action <Type>                     an action of the state, entered in file order: full type name, or the name
//                                     in HutongGames.PlayMaker.Actions (CartonUsePath); its Reset() gives the defaults
//   <field> = <value>                 a public field of the action above
//   <EVENT> -> <State>                a transition of the state; FINISHED is sent when all its actions have finished
// Values: numbers, true / false, enum names, text (as is), (x, y, z) vectors, (x, y, width, height) rects,
// [a, b, ...] arrays, $name for the FSM variable of that name (for FsmXxx and FsmOwnerDefault fields),
// none for an unset FsmXxx (IsNone), an event name for an FsmEvent field.
// An FsmOwnerDefault left out is the FSM's own GameObject; other FsmXxx fields and arrays left null start empty.
//
//   start Wait
//   var FsmObject BulletManager1
//   state Wait
//     action CartonConditionCheck
//       _ConditionType = time
//       _ConditionValue = 1.5
//     FINISHED -> Fire
//   state Fire
//     action CartonNpcBulletNway
//       bulletMgrs = [$BulletManager1]
//       directionPosition = (0, -1, 0)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using HutongGames.PlayMaker;

public class FsmTemplate : ScriptableObject
{
	class StateDef
	{
		public string name;
		public readonly List<KeyValuePair<Type, List<KeyValuePair<FieldInfo, string>>>> actions = new List<KeyValuePair<Type, List<KeyValuePair<FieldInfo, string>>>>();
		public readonly Dictionary<string, string> transitions = new Dictionary<string, string>();
	}

	readonly List<string[]> vars = new List<string[]>();	// type, name, value or null
	readonly List<StateDef> states = new List<StateDef>();
	string start;

	public static FsmTemplate FromText(string text)
	{
		var t = new FsmTemplate();
		StateDef state = null;
		List<KeyValuePair<FieldInfo, string>> fields = null;
		Type actionType = null;
		foreach (string raw in text.Split('\n'))
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			string[] words = line.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
			string rest = words.Length > 1 ? words[1].Trim() : "";
			int eq = line.IndexOf('=');
			if (eq > 0 && line.Substring(0, eq).Trim().IndexOfAny(new[] { ' ', '\t' }) < 0)	// a field (even one named state or action)
			{
				string name = line.Substring(0, eq).Trim();
				FieldInfo f = actionType.GetField(name, BindingFlags.Public | BindingFlags.Instance);
				if (f == null) throw new FormatException("FsmTemplate: " + actionType.Name + " has no field " + name);
				fields.Add(new KeyValuePair<FieldInfo, string>(f, line.Substring(eq + 1).Trim()));
			}
			else if (words[0] == "start") t.start = rest;
			else if (words[0] == "var")
			{
				string[] v = rest.Split(new[] { ' ', '\t', '=' }, 2, StringSplitOptions.RemoveEmptyEntries);
				string[] nv = v[1].Split(new[] { '=' }, 2);
				if (VariableType(v[0]) == null) throw new FormatException("FsmTemplate: no variable type " + v[0]);
				t.vars.Add(new[] { v[0], nv[0].Trim(), nv.Length > 1 ? nv[1].Trim() : null });
			}
			else if (words[0] == "state") t.states.Add(state = new StateDef { name = rest });
			else if (words[0] == "action")
			{
				actionType = FindType(rest) ?? FindType("HutongGames.PlayMaker.Actions." + rest);
				if (actionType == null) throw new FormatException("FsmTemplate: no action type " + rest);
				fields = new List<KeyValuePair<FieldInfo, string>>();
				state.actions.Add(new KeyValuePair<Type, List<KeyValuePair<FieldInfo, string>>>(actionType, fields));
			}
			else if (line.Contains("->"))
			{
				string[] tr = line.Split(new[] { "->" }, StringSplitOptions.None);
				state.transitions[tr[0].Trim()] = tr[1].Trim();
			}
			else throw new FormatException("FsmTemplate: cannot read line: " + line);
		}
		foreach (StateDef s in t.states)
			foreach (string to in s.transitions.Values)
				if (!t.states.Exists(x => x.name == to)) throw new FormatException("FsmTemplate: no state " + to);
		return t;
	}

	static Type VariableType(string name) { return typeof(NamedVariable).Assembly.GetType("HutongGames.PlayMaker." + name); }

	// Makes the FSM's own variables and action instances.
	internal void Build(Fsm fsm, List<FsmState> fsmStates, out FsmState startState)
	{
		foreach (string[] v in vars)
		{
			var variable = (NamedVariable)Activator.CreateInstance(VariableType(v[0]));
			variable.Name = v[1];
			if (v[2] != null) SetValue(variable, v[2], fsm.variables);
			fsm.variables.all.Add(variable);
		}
		foreach (StateDef def in states)
		{
			var state = new FsmState { Name = def.name };
			foreach (var pair in def.transitions) state.transitions.Add(pair.Key, pair.Value);
			foreach (var a in def.actions)
			{
				var action = (FsmStateAction)Activator.CreateInstance(a.Key);
				action.Fsm = fsm;
				action.State = state;
				action.Reset();
				// like Unity's serialization: no null FsmXxx, FsmOwnerDefault or array
				foreach (FieldInfo f in a.Key.GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					if (f.GetValue(action) != null) continue;
					if (typeof(NamedVariable).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(FsmOwnerDefault)) f.SetValue(action, Activator.CreateInstance(f.FieldType));
					else if (f.FieldType.IsArray) f.SetValue(action, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				}
				foreach (var field in a.Value) field.Key.SetValue(action, Value(field.Key.FieldType, field.Value, fsm.variables));
				state.actions.Add(action);
			}
			fsmStates.Add(state);
		}
		startState = start != null ? fsmStates.Find(s => s.Name == start) : fsmStates.FirstOrDefault();
	}

	static void SetValue(NamedVariable variable, string text, FsmVariables variables)
	{
		PropertyInfo p = variable.GetType().GetProperty("Value");
		p.SetValue(variable, Value(p.PropertyType, text, variables));
	}

	static object Value(Type type, string text, FsmVariables variables)
	{
		if (typeof(NamedVariable).IsAssignableFrom(type))
		{
			if (text.StartsWith("$"))
			{
				NamedVariable found = variables.Find(text.Substring(1));
				if (found == null || found.GetType() != type) throw new FormatException("FsmTemplate: no " + type.Name + " variable " + text);
				return found;
			}
			var v = (NamedVariable)Activator.CreateInstance(type);
			if (text == "none") v.UseVariable = true;
			else SetValue(v, text, variables);
			return v;
		}
		if (type == typeof(FsmOwnerDefault)) return new FsmOwnerDefault { GameObject = (FsmGameObject)Value(typeof(FsmGameObject), text, variables) };
		if (type == typeof(FsmEvent)) return new FsmEvent(text);
		if (type.IsEnum) return Enum.Parse(type, text, true);
		if (type == typeof(string)) return text;
		if (type.IsArray)
		{
			List<string> items = Items(text);
			Array array = Array.CreateInstance(type.GetElementType(), items.Count);
			for (int i = 0; i < items.Count; i++) array.SetValue(Value(type.GetElementType(), items[i], variables), i);
			return array;
		}
		if (type == typeof(Vector3) || type == typeof(Rect))
		{
			float[] n = Items(text).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
			if (type == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
			return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
		}
		return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	// "(a, b)" or "[a, (b, c)]" -> its items, split at the top-level commas
	static List<string> Items(string text)
	{
		var items = new List<string>();
		string inner = text.Substring(1, text.Length - 2);
		int depth = 0, from = 0;
		for (int i = 0; i <= inner.Length; i++)
		{
			if (i == inner.Length || (inner[i] == ',' && depth == 0))
			{
				string item = inner.Substring(from, i - from).Trim();
				if (item.Length > 0) items.Add(item);
				from = i + 1;
			}
			else if (inner[i] == '(' || inner[i] == '[') depth++;
			else if (inner[i] == ')' || inner[i] == ']') depth--;
		}
		return items;
	}
}
