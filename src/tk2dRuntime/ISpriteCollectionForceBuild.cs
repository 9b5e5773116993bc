using Debug = System.Diagnostics.Debug;
using UnityEngine;

namespace tk2dRuntime
{
	/// <summary>
	/// Scripts should implement this interface if they want tk2dSpriteCollection's to be force built on prompt. This is typical for things that bake
	/// sprites at runtime or enumerate sprite collections.
	/// </summary>
	public interface ISpriteCollectionForceBuild
	{
		/// <summary>
		/// Given a tk2dSpriteCollectionData, should return whether this conduit uses this sprite collection anywhere.
		/// </summary>
		bool UsesSpriteCollection( tk2dSpriteCollectionData spriteCollection );
		
		/// <summary>
		/// Build the data used by this conduit
		/// </summary>
		void ForceBuild();
	}
}
