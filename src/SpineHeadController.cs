/*
 * Applies skin items to a Spine skeleton's head. Only items in the eyes, face detail, head and
 * nose classes are used. For each one, every slot listed for its class gets the attachment that
 * slot names for that item. Items of other classes are ignored.
 */
using UnityEngine;
using System.Collections.Generic;


public class SpineHeadController : MonoBehaviour {
	SkeletonAnimation SpineAnimation;

	void Awake () {
        SpineAnimation = GetComponent<SkeletonAnimation>();
    }
    public void ApplySkin(List<YakSkinItem> skin)
    {
        foreach (YakSkinItem thisSkinItem in skin) {
            YakSkinItemClass skinItemClass = MarketConstants.GetSkinItemClass(thisSkinItem);

            if (skinItemClass == YakSkinItemClass.PlayerEyes || skinItemClass == YakSkinItemClass.PlayerFaceDetail || skinItemClass == YakSkinItemClass.PlayerHead || skinItemClass == YakSkinItemClass.PlayerNose) {
                List<SkinSlot> relevantSlots = MarketConstants.GetClassSlots(skinItemClass);
                foreach (SkinSlot slot in relevantSlots) {
                    string thisAttachment = slot.GetAttachment(thisSkinItem);
                    string thisSlotName = slot.slotName;
                    // Later items overwrite earlier ones in the same slot, so list order decides
                    // the result.
                    SpineAnimation.skeleton.SetAttachment(thisSlotName, thisAttachment);
                }
            }
        }
    }
}
