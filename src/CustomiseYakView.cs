/*
 * Applies attachments to a Spine skeleton and tints the slot that was changed last when
 * ColorIndicator reports a colour.
 */
using UnityEngine;
using Spine;

	public class CustomiseYakView : MonoBehaviour{

		[SerializeField]
		private SkeletonAnimation skeletonAnimation;

		private Skeleton skeleton;
		private string _currentSlot;

		private void Awake()
		{
			skeleton = skeletonAnimation.skeleton;
			ColorIndicator.ON_COLOR_UPDATE.Add(gameObject, "OnColorUpdate");
		}

		public void UpdateSlot(string slot, string attachment)
		{
			skeleton.SetAttachment(slot, attachment);
			_currentSlot = slot;
		}

		/// <summary>
		/// Changes only red, green and blue, keeping the slot's alpha; it acts on whatever slot
		/// UpdateSlot set last.
		/// </summary>
		private void OnColorUpdate(Color col)
		{
			skeleton.FindSlot(_currentSlot).R = col.r;
			skeleton.FindSlot(_currentSlot).G = col.g;
			skeleton.FindSlot(_currentSlot).B = col.b;
		}

		public bool IsWearingAttachment(string slot, string attachment)
		{
			return skeleton.FindSlot(slot).attachment.Name == attachment;
		}
	}
