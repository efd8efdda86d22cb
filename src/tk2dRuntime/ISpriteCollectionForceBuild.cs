/*
 * Contract for objects that report a sprite collection dependency and rebuild on demand.
 */
using UnityEngine;

namespace tk2dRuntime
{

	public interface ISpriteCollectionForceBuild {
		bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
		void ForceBuild();
	}
}
