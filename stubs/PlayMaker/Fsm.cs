// Stand-in for PlayMaker's Fsm and FsmState: the states of a template with their own action instances and variables; entering a state enters its actions, events move along the transitions, FINISHED is sent when all of a state's actions have finished.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class FsmState
	{
		public string Name { get; internal set; }
		internal readonly List<FsmStateAction> actions = new List<FsmStateAction>();
		internal readonly Dictionary<string, string> transitions = new Dictionary<string, string>();
		internal bool busy;	// its actions are being entered or updated
	}

	public class Fsm
	{
		readonly PlayMakerFSM owner;
		internal readonly FsmVariables variables = new FsmVariables();
		readonly List<FsmState> states = new List<FsmState>();
		FsmState startState;
		internal FsmState activeState;
		internal bool started;
		int changes, depth;

		internal Fsm(PlayMakerFSM owner, FsmTemplate template)
		{
			this.owner = owner;
			if (template != null) template.Build(this, states, out startState);
		}

		public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
		{
			return ownerDefault.GameObject == null ? owner.gameObject : ownerDefault.GameObject.Value;
		}

		public void Event(FsmEvent fsmEvent)
		{
			if (fsmEvent != null) Event(fsmEvent.Name);
		}

		void Event(string name)
		{
			string to;
			if (activeState == null || !activeState.transitions.TryGetValue(name, out to)) return;
			// like PlayMaker's loop limit: states that keep finishing at once would never end
			if (depth >= 1000)
			{
				Debug.LogError("PlayMakerFSM " + owner.name + ": more than 1000 transitions in a row at " + activeState.Name);
				return;
			}
			depth++;
			try { Enter(states.Find(s => s.Name == to)); }
			finally { depth--; }
		}

		internal void Start()
		{
			started = true;
			if (startState != null) Enter(startState);
		}

		internal void Stop()
		{
			started = false;
			activeState = null;
			changes++;
		}

		void Enter(FsmState state)
		{
			activeState = state;
			int mark = ++changes;
			foreach (FsmStateAction a in state.actions) a.Finished = false;
			Run(state, mark, a => a.OnEnter());
		}

		internal void Update()
		{
			if (activeState != null) Run(activeState, changes, a => { if (!a.Finished) a.OnUpdate(); });
		}

		void Run(FsmState state, int mark, Action<FsmStateAction> call)
		{
			state.busy = true;
			foreach (FsmStateAction a in state.actions)
			{
				call(a);
				if (changes != mark) return;	// an event has moved the FSM on
			}
			state.busy = false;
			CheckFinished(state);
		}

		internal void CheckFinished(FsmState state)
		{
			if (state == activeState && !state.busy && state.actions.TrueForAll(a => a.Finished)) Event("FINISHED");
		}
	}
}
