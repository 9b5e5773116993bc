// Stand-in for PlayMaker's PlayMakerFSM: runs its FSM template; the FSM starts from its start state at the first Update after a template is set or the component is enabled, and stops when disabled.
using System;
using UnityEngine;
using HutongGames.PlayMaker;

public class PlayMakerFSM : MonoBehaviour
{
	FsmTemplate fsmTemplate;	// copied by Instantiate, like the serialized template
	[NonSerialized] Fsm fsm;	// built from it: this component's own actions and variables

	Fsm Fsm { get { return fsm ?? (fsm = new Fsm(this, fsmTemplate)); } }

	public FsmVariables FsmVariables { get { return Fsm.variables; } }

	public void SetFsmTemplate(FsmTemplate template)
	{
		if (fsm != null) fsm.Stop();
		fsmTemplate = template;
		fsm = new Fsm(this, template);
	}

	void OnDisable()
	{
		if (fsm != null) fsm.Stop();
	}

	void Update()
	{
		if (!Fsm.started) fsm.Start();
		else fsm.Update();
	}
}
