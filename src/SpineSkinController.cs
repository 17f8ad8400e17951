/*
 * Dresses a Spine skeleton on the same object and makes its eyes blink. The ApplySkin overloads
 * either set a named skin or place attachments item by item: MarketConstants maps each item to its
 * class and each class to its slots. They then tint the skin, hair, fur and bone slots.
 * FixedUpdate randomly swaps the rider and yak eyes to blink attachments and restores the
 * remembered eye after BLINK_TIME. Start must run before any blinking, because it caches the two
 * eye slots.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine;

public class SpineSkinController : MonoBehaviour
{
	private SkeletonAnimation SpineAnimation;
	private bool _blinkEnabled = true;
	/// <summary>
	/// The eye attachment to restore after a blink. It starts as the text "null", and a restore
	/// only happens when GetAttachment finds an attachment by the stored name.
	/// </summary>
	private string _currentRiderEyeAttachment = "null";
	private string _currentYakEyeAttachment = "null";
	private float _yakBlinkCounter = 0.0f;
	private float _riderBlinkCounter = 0.0f;
	private Slot _riderEyeSlot;
	private Slot _yakEyeSlot;
	/// <summary>
	/// Compared against the integer from Random.Range(0, 100), so only a roll of 0 starts a blink:
	/// about 1 chance in 100 per fixed step for each eye.
	/// </summary>
	private const float BLINK_FREQUENCY = 0.000001f;
	/// <summary>
	/// The blink counter must exceed this value, so with a 0.02 step a blink lasts about 6 fixed
	/// steps.
	/// </summary>
	private const float BLINK_TIME = 0.1f;

	public enum SkinType{
		Full,
		Head
	}

	private void Awake(){
		SpineAnimation = GetComponent<SkeletonAnimation>();
	}

	private void Start(){
		_yakEyeSlot = SpineAnimation.skeleton.FindSlot("slot_eye");
		_riderEyeSlot = SpineAnimation.skeleton.FindSlot("slot_rider_eye");
	}

	public void ApplySkin(string skinname){
		SpineAnimation.skeleton.SetSkin(skinname);
	}

	/// <summary>
	/// In Head mode only eyes, face detail, face, nose and hat items are placed, while Full places
	/// every item's slots. In both modes slot_rider_hat is cleared afterwards, which overrides any
	/// hat attachment placed there.
	/// </summary>
	public void ApplySkin(List<YakSkinItem> skin, SkinType type = SkinType.Full){
		foreach(YakSkinItem i in skin){
			YakSkinItemClass skinItemClass = MarketConstants.GetSkinItemClass(i);
			if(type==SkinType.Head){
				if(skinItemClass==YakSkinItemClass.PlayerEyes
				|| skinItemClass==YakSkinItemClass.PlayerFaceDetail
				|| skinItemClass==YakSkinItemClass.PlayerFace
				|| skinItemClass==YakSkinItemClass.PlayerNose
				|| skinItemClass==YakSkinItemClass.PlayerHat)
				{
					List<SkinSlot> slots = MarketConstants.GetClassSlots(skinItemClass);
					foreach(SkinSlot s in slots){
						string attachment = s.GetAttachment(i);
						string slotName = s.slotName;
						SpineAnimation.skeleton.SetAttachment(slotName, attachment);
					}
				}
			}
			else{
				List<SkinSlot> slots = MarketConstants.GetClassSlots(skinItemClass);
				foreach(SkinSlot s in slots){
					string attachment = s.GetAttachment(i);
					string slotName = s.slotName;
					SpineAnimation.skeleton.SetAttachment(slotName, attachment);
				}
			}
		}

		SpineAnimation.skeleton.SetAttachment("slot_rider_hat", null);
	}

	/// <summary>
	/// Tints every slot of the skeleton with c.
	/// </summary>
	public void RecolorSlots(Color c){
		List<Slot> slots =  SpineAnimation.skeleton.slots;
		foreach(Slot s in slots){
			s.SetColor(c);	// colorize
		}
	}

	/// <summary>
	/// Places attachments the same way as the two-argument overload, then tints the slots of the
	/// skin, hair, fur and bone classes. In Head mode the fur and bone tints still apply to any of
	/// those slots the skeleton has.
	/// </summary>
	public void ApplySkin(List<YakSkinItem> skin, Color HairColor, Color SkinColor, Color FurColor, Color BoneColor, SkinType type = SkinType.Full){
		foreach(YakSkinItem i in skin){
			YakSkinItemClass skinItemClass = MarketConstants.GetSkinItemClass(i);

			//based on extension class enum
			if(type==SkinType.Head){
				if(skinItemClass==YakSkinItemClass.PlayerEyes 
				|| skinItemClass==YakSkinItemClass.PlayerFaceDetail
				|| skinItemClass==YakSkinItemClass.PlayerFace
				|| skinItemClass==YakSkinItemClass.PlayerNose
				|| skinItemClass==YakSkinItemClass.PlayerHat)
				{
					List<SkinSlot> slots = MarketConstants.GetClassSlots(skinItemClass);
					foreach(SkinSlot s in slots){
						string attachment = s.GetAttachment(i);
						string slotName = s.slotName;
						SpineAnimation.skeleton.SetAttachment(slotName, attachment);
					}
				}
			}
			else{
				List<SkinSlot> slots = MarketConstants.GetClassSlots(skinItemClass);
				foreach(SkinSlot s in slots){
					string attachment = s.GetAttachment(i);
					string slotName = s.slotName;
					SpineAnimation.skeleton.SetAttachment(slotName, attachment);
				}
			}
		}

		UpdateColor(YakSkinItemClass.PlayerSkin, SkinColor);
		UpdateColor(YakSkinItemClass.PlayerHair, HairColor);
		UpdateColor(YakSkinItemClass.YakFur, FurColor);
		UpdateColor(YakSkinItemClass.YakBones, BoneColor);
	}

	/// <summary>
	/// A flagbearer skin maps slot names directly to attachment names. Head mode keeps only the six
	/// rider hair, face and hat slots.
	/// </summary>
	public void ApplySkin(FlagbearerSkin fbskin, SkinType type = SkinType.Full){
		foreach(string key in fbskin.skin.Keys){
			if(type == SkinType.Full){
				SpineAnimation.skeleton.SetAttachment(key, fbskin.skin[key]);
			}
			else if(type == SkinType.Head){
				if(key=="slot_rider_hair" 
					|| key=="slot_rider_eyebrow" 
					|| key=="slot_rider_nose" 
					|| key == "slot_rider_beard" 
					|| key == "slot_rider_eye"
					|| key == "slot_rider_hat")
				{
					SpineAnimation.skeleton.SetAttachment(key, fbskin.skin[key]);
				}
			}
		}

		UpdateColor(YakSkinItemClass.PlayerSkin, fbskin.colors[YakSkinItemClass.PlayerSkin]);
		UpdateColor(YakSkinItemClass.PlayerHair, fbskin.colors[YakSkinItemClass.PlayerHair]);
		UpdateColor(YakSkinItemClass.YakFur, fbskin.colors[YakSkinItemClass.YakFur]);
		UpdateColor(YakSkinItemClass.YakBones, fbskin.colors[YakSkinItemClass.YakBones]);
	}

	public void SetAttachment(string slot, string attachment) {
		Debug.Log("SET ATTACHMENT: " + slot + " / " + attachment);
		SpineAnimation.skeleton.SetAttachment(slot, attachment);
	}

	/// <summary>
	/// Write-only. Turning blinking off puts the remembered rider eye back when it resolves, so the
	/// rider's eye is not left closed mid-blink; the yak eye is left as it is.
	/// </summary>
	public bool blinkEnabled{
		set{
			_blinkEnabled = value;
			if(!value){
				if(SpineAnimation.skeleton.GetAttachment("slot_rider_eye", _currentRiderEyeAttachment) != null){
					SpineAnimation.skeleton.SetAttachment("slot_rider_eye", _currentRiderEyeAttachment);
				}
			}
		}
	}
	
	private void FixedUpdate(){
		if(_blinkEnabled){
			UpdateBlinking();
		}
	}

private void UpdateBlinking(){
	// Without the rider eye slot the method returns here, so the yak does not blink either.
	if(_riderEyeSlot==null){
		return;
	}

	// Rider Blinking
	if(_riderEyeSlot != null && _riderEyeSlot.attachment != null){
		// While the blink attachment shows, time builds up; past BLINK_TIME the remembered eye is
		// put back and the counter resets.
		if(_riderEyeSlot.attachment.Name=="rider_eye_BLINK"){
			_riderBlinkCounter += Time.fixedDeltaTime;
			if(_riderBlinkCounter > BLINK_TIME){
				if(SpineAnimation.skeleton.GetAttachment("slot_rider_eye", _currentRiderEyeAttachment) != null){
					SpineAnimation.skeleton.SetAttachment("slot_rider_eye", _currentRiderEyeAttachment);
					_riderBlinkCounter = 0.0f;
				}
			}
		}
		else{
			// The open eye is recorded on every step, so a blink restores whatever was last shown,
			// including attachments set by ApplySkin.
			_currentRiderEyeAttachment = _riderEyeSlot.attachment.Name;
			if(UnityEngine.Random.Range(0, 100) < BLINK_FREQUENCY){
				SpineAnimation.skeleton.SetAttachment("slot_rider_eye", "rider_eye_BLINK");
			}
		}
	}

	// Yak Blinking
	if(_yakEyeSlot != null && _yakEyeSlot.attachment != null){
		// Same cycle for the yak, using its "blink" attachment.
		if(_yakEyeSlot.attachment.Name=="blink"){
			_yakBlinkCounter += Time.fixedDeltaTime;
			if(_yakBlinkCounter > BLINK_TIME){
				if(SpineAnimation.skeleton.GetAttachment("slot_eye", _currentYakEyeAttachment) != null){
					SpineAnimation.skeleton.SetAttachment("slot_eye", _currentYakEyeAttachment);
					_yakBlinkCounter = 0.0f;
				}
			}
		}
		else{
			_currentYakEyeAttachment = _yakEyeSlot.attachment.Name;
			if(UnityEngine.Random.Range(0, 100) < BLINK_FREQUENCY){
				SpineAnimation.skeleton.SetAttachment("slot_eye", "blink");
			}
		}
	}

}
public void UpdateSlot(string slot, string attachment){
	SpineAnimation.skeleton.SetAttachment(slot, attachment);
}
	/// <summary>
	/// Sets only the RGB channels, so each slot keeps its alpha. Slots whose names this skeleton
	/// lacks are skipped.
	/// </summary>
	public void RecolorSlots(List<SkinSlot> slots, Color color){	
		foreach(SkinSlot s in slots){
			if(SpineAnimation.skeleton.FindSlot(s.slotName) != null){
				SpineAnimation.skeleton.FindSlot(s.slotName).R = color.r;
				SpineAnimation.skeleton.FindSlot(s.slotName).G = color.g;
				SpineAnimation.skeleton.FindSlot(s.slotName).B = color.b;
			}
		}	
	}

	/// <summary>
	/// Same RGB tint as RecolorSlots, applied to the slots MarketConstants lists for itemClass.
	/// </summary>
	public void UpdateColor(YakSkinItemClass itemClass, Color color){
		List<SkinSlot> slots = MarketConstants.GetClassSlots(itemClass);
		foreach(SkinSlot s in slots){
			if(SpineAnimation.skeleton.FindSlot(s.slotName) != null){
				SpineAnimation.skeleton.FindSlot(s.slotName).R = color.r;
				SpineAnimation.skeleton.FindSlot(s.slotName).G = color.g;
				SpineAnimation.skeleton.FindSlot(s.slotName).B = color.b;
			}
		}
	}

	/// <summary>
	/// Creates a new unscaled "_Baked" object at this transform's position and rotation, then maps
	/// each vertex of the mesh from this transform's space into that object's space.
	/// </summary>
	void Rescale(float scale) 
	{
		var oldTrans = this.transform;
		var newTrans = new GameObject(oldTrans.name + "_Baked").transform;
		newTrans.position = oldTrans.position;
		newTrans.rotation = oldTrans.rotation;
		newTrans.localScale = Vector3.one;
		
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		Vector3[] verts = mesh.vertices;
		for (int i = 0; i < verts.Length; i++)
			verts[i] = Bake(oldTrans, newTrans, verts[i]);
	}
	
	/// <summary>
	/// Takes a point from aOld's local space to world space, then into aNew's local space.
	/// </summary>
	Vector3 Bake(Transform aOld, Transform aNew, Vector3 aPos)
	{
		Vector3 sPos = aOld.TransformPoint(aPos);
		return aNew.InverseTransformPoint(sPos);
	}    
}
