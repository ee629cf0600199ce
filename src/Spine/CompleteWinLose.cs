/*
 * Returns a Spine skeleton to a looping idle animation on track 0 whenever another animation
 * completes. Start subscribes Animcomplete to the skeleton's Complete event to do this.
 */
using Spine.Unity;
using UnityEngine;

namespace Spine
{
	public class CompleteWinLose : MonoBehaviour
	{
		private void Start()
		{
			this.skeleton.state.Complete += new AnimationState.TrackEntryDelegate(this.Animcomplete);
		}

		private void Animcomplete(TrackEntry entry)
		{
			// The looping idle also raises Complete on every cycle, and this check keeps it from
			// being restarted.
			if (this.skeleton.AnimationName != "idle")
			{
				this.skeleton.state.SetAnimation(0, "idle", true);
			}
		}

		public SkeletonAnimation skeleton;
	}
}
