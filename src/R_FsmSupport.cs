/*
 * Applies an FSM template pair to an NPC's attack and move PlayMaker FSMs. Each listed bullet
 * manager is handed to the attack FSM through the object variable named after the manager's
 * GameObject, and each receives this NPC's transform as its root. Disabling clears the loaded data
 * and turns both FSMs off.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[RequireComponent( typeof( PlayMakerFSM ) )]
public class R_FsmSupport : MonoBehaviour {
	 	[HideInInspector]
		public 	string	loadName;

		public	FsmTemplateElement	loadData		= null;

		public  PlayMakerFSM attackFsm				= null;
		public	PlayMakerFSM moveFsm				= null;
		public	R_BulletManager[] bulletManagers	= null;

		Transform npcTransform						= null;

		void Awake(){
				npcTransform						= transform;
		}

		void OnDisable(){
				Clear();
				if( attackFsm ){
						attackFsm.enabled			= false;
				}
				if( moveFsm ){
						moveFsm.enabled				= false;
				}
		}

		public void Clear(){
				loadName							= string.Empty;
				loadData							= null;
		}

		public void Load( FsmTemplateElement data ){
				// data and its name must be non-null here, since both are read before
				// setLoadData's null check.
				loadName							= data.name.ToString();
				loadData							= data;	
				setLoadData();
		}

		void setLoadData(){
				// A null template or one with an empty name leaves both FSMs as they are.
				if( loadData == null || string.IsNullOrEmpty( loadData.name ) ) return;
				if( attackFsm != null ){
						attackFsm.SetFsmTemplate( loadData.attackFsm );
						attackFsm.enabled				= true;
				}
				if( moveFsm != null ){
						moveFsm.SetFsmTemplate( loadData.moveFsm );
						moveFsm.enabled					= true;
				}
				// A manager whose name matches no FSM variable is skipped and gets no root
				// transform, so its safety lock never engages.
				if( attackFsm != null && attackFsm.enabled && bulletManagers != null && 0 < bulletManagers.Length ){
					for( int i = 0;i < bulletManagers.Length; i ++ ){
							FsmObject fsmObj= attackFsm.FsmVariables.FindFsmObject( bulletManagers[i].name );
							if( fsmObj == null ) continue;
							fsmObj.Value	= bulletManagers[i];
							bulletManagers[i].setRootTransform( npcTransform );
					}
				}
		}
}
