using UnityEngine;
using System.Collections.Generic;
namespace MelroNex{
	/// <summary>
	/// Physical bone.
	/// </summary>
	[ExecuteInEditMode]
	public class PhysicalBone : MonoBehaviour {
		
		/// <summary>
		/// Hard cap on recorded bones. setupBone throws once a further bone would pass it, and
		/// every per-bone array is sized to it.
		/// </summary>
		private const int MAX_BONE_COUNT = 500;
		
		// The bones.
		private PhysicalBoneBase[] softBones = new PhysicalBoneBase[MAX_BONE_COUNT];
		
		// Joint bones
		[SerializeField]private Transform[] boneTransform = new Transform[MAX_BONE_COUNT];
		/// <summary>
		/// Serialized, so attributes edited in the inspector survive. setupBone only fills slots
		/// that are still null.
		/// </summary>
		[SerializeField]private BoneAttribute[] boneAttribute = new BoneAttribute[MAX_BONE_COUNT];
		
		// The bones previous frame of position, for detecting bone movement
		private Vector3[] prevBonePos = new Vector3[MAX_BONE_COUNT];
		
		// The bone count.
		private int boneCount;
		
		// Global scale of the velocity
		public Vector3 globalVelocityScale = new Vector3(1,1,1);
		
		// The craze of the gravity
		public float gravity = 9.8f;
		
		// The mass of each bone
		public float mass = 1;
		
		// Whether use smooth tween. if true the bones will use tween to smooth update its position, the bone will never lost at any case
		// But when the tween stiffness at a high level, the tween events will be break up, so disable this option for better performance. if you disabled it, and the bones at high velocity, bone may lost. 
		public bool smoothTweening = true;
		
		// The energyDecay, 0 = no movement 1 = never slow down
		[Range(0,1)]
		public float energyDecay = 0.99f;
		
		// The stiffness. the smaller this variable will be, to be softer the bones will be, and the vibration frequency higher. 
		public float stiffness = 10;
		
		// The friction of the air.
		public float airFriction = 5;
		
		// The radius of the bone - for collision check
		public float radius = 0.1f;
		public float radiusScale = 1f;
		
		// The rotation limit;
		public float maxRotationAngle = 180f;
		public Vector3 rotationAxis = new Vector3(0, 0, 0);
		
		public Vector3 boneAxisValue = new Vector3(0, 1,0);
		public AxisEnum boneAxis = AxisEnum.y;
		public AxisEnum prevBoneAxis = AxisEnum.y;
		
		// A bool for determine whether use global colliders
		public bool useGlobalColliders = true;

		public bool colliderFriction = true;
		
		public bool highStiffnessTweenFix = false;
		
		public bool rotationLimit = false;
		
		public bool selfCollision = false;
		
		// The local colliders
		public List<PhysicalBoneCollider> localColliders = new List<PhysicalBoneCollider>();
		
		// The cached global pos
		private Vector3 globalPos;
		
		private int maxDeep;
		
		private int colliderCount;
		
		/// <summary>
		/// Initialize physical bone (only execute once). 
		/// </summary>
		public void Initialize(){
			// A root with no children leaves maxDeep at 0, so setup runs again on the next call.
			// boneCount is reset first so indices restart at 0.
			if(this.maxDeep == 0){
				this.boneCount = 0;
				this.maxDeep = this.setupBone(this.transform,0);
			}
		}
		
		/// <summary>
		/// <para>Initialize physical bone (only execute once)</para> 
		/// The deep of the root is 0;
		/// </summary>
		void Start () {
			if(this.maxDeep == 0){
				this.boneCount = 0;
				this.maxDeep = this.setupBone(this.transform,0);
			}
		}
		
		/// <summary>
		/// Setup this bone.
		/// </summary>
		private int setupBone(Transform tf,int deep){
			
			// A transform without children is never a bone. It only serves as the tip of its
			// parent, and its depth is returned.
			if(tf.childCount == 0){
				return deep;
			}
			
			// Checked before writing the slot, so index MAX_BONE_COUNT - 1 is the last one used.
			if(this.boneCount >= MAX_BONE_COUNT){
				throw new UnityEngine.UnityException("Warning: The bone count can't greater than "+MAX_BONE_COUNT+" :"+this.gameObject.name);
			}
			
			Vector3 avgPos = Vector3.zero;
			
			// Prevent null reference exception
			for(int i = 0;i < tf.childCount;i++){
				if(tf.GetChild(i) != null)
					avgPos +=	tf.GetChild(i).position;
			}
			
			// Average of the children.
			int childCount = tf.childCount;
			
			if(childCount == 0){
				avgPos = Vector3.zero;
				this.softBones[this.boneCount] = null;
				return deep;
			}
			// The bone's tip is the mean of its children's positions. For example, children at
			// (0,1,0) and (0,3,0) give a tip at (0,2,0).
			avgPos /= childCount;
			
			deep +=1;
			
			// Bones are stored depth-first, parent before children. Index 0 is therefore the root,
			// which DoUpdate reads as the chain's anchor position.
			this.boneTransform[this.boneCount] = tf;
			this.prevBonePos[this.boneCount] = tf.position;
			if(this.boneAttribute[this.boneCount] == null){
				this.boneAttribute[this.boneCount] = new BoneAttribute();
			}
			this.softBones[this.boneCount] = new PhysicalBoneBase(tf,this.boneAttribute[this.boneCount],avgPos,deep,this.boneCount);
			this.boneCount++;
			
			int maxDeep = 0;
			
			// Prevent null reference exception
			for(int i = 0;i < tf.childCount;i++){
				if(tf.GetChild(i) != null){
					int d = this.setupBone(tf.GetChild(i),deep);
					if(d > maxDeep){
						maxDeep = d;
					}
				}
			}
			
			
			// This is the greatest depth reached below this transform. It is 0 only if no child
			// was visited.
			return maxDeep;
		}
		
		/// <summary>
		/// Does the simple update.
		/// </summary>
		public void DoSimpleUpdate(Vector3 globalPos, float dt){
			this.globalPos = globalPos;
			Vector3 delta = Vector3.zero;
			bool deltaSet = false;
			
			for(int i = 0;i < this.boneCount;i++){
				if(this.softBones[i] != null&&(!this.boneAttribute[i].freezed)){
					
					// With the fix on, one movement delta is taken from the first unfrozen bone
					// and shared by every bone. prevBonePos is only refreshed at the end of
					// DoUpdate.
					if(this.highStiffnessTweenFix && !deltaSet){
						delta = this.boneTransform[i].position - this.prevBonePos[i];
						deltaSet = true;
					}
					
					// A per-bone rotation limit overrides the component's. With neither set, the
					// axis is zero and the angle is 360.
					Vector3 axis = boneAttribute[i].rotationLimit?boneAttribute[i].rotationAxis:(rotationLimit?this.rotationAxis:Vector3.zero);
					float maxRot = boneAttribute[i].rotationLimit?boneAttribute[i].maxRotationAngle:(rotationLimit?this.maxRotationAngle:360);
					
					Vector3 globalVelocityScale_ = boneAttribute[i].useIndividualVelocityScale?boneAttribute[i].velocityScale:globalVelocityScale;
					if(smoothTweening){
						this.softBones[i].smoothUpdate(this.transform.TransformDirection(axis.normalized),maxRot,boneAxisValue,globalPos,globalVelocityScale_,delta,dt);
					}else{
						this.softBones[i].simpleUpdate(this.transform.TransformDirection(axis.normalized),maxRot,boneAxisValue, globalPos,globalVelocityScale_);
					}
					
				}
			}
		}
		
		
		/// <summary>
		/// Does the update. Call this function every frame.
		/// </summary>
		/// <param name='force'>
		/// Force.
		/// </param>
		/// <param name='globalColliders'>
		/// Global colliders.
		/// </param>
		/// <param name='loop'>
		/// Loop - indicate instance how many time should update for smooth
		/// </param>
		public void DoUpdate(Vector3 force, List<PhysicalBoneCollider> globalColliders, float loop, Vector3 globalPos, float dt){
			// Local colliders are moved first so that bone collision this frame sees their current
			// positions. Destroyed or disabled entries are skipped, not removed.
			for (int i = 0; i < localColliders.Count; i++) {
				var coll = localColliders[i];
				if (!coll || !coll.isActiveAndEnabled) {
					continue;
				}
				coll.DoUpdate();
			}

			this.globalPos = globalPos;

			// boneAxisValue is only rewritten when boneAxis changes, so a value set directly on
			// boneAxisValue is kept until then.
			if(boneAxis != prevBoneAxis){
				if(boneAxis == AxisEnum.x){
					boneAxisValue = Vector3.right;
				}else if(boneAxis == AxisEnum.xReverse){
					boneAxisValue = Vector3.left;
				}else if(boneAxis == AxisEnum.y){
					boneAxisValue = Vector3.up;
				}else if(boneAxis == AxisEnum.yReverse){
					boneAxisValue = Vector3.down;
				}else if(boneAxis == AxisEnum.z){
					boneAxisValue = Vector3.forward;
				}else if(boneAxis == AxisEnum.zReverse ){
					boneAxisValue = Vector3.back;
				}
				
				prevBoneAxis = boneAxis;
			}
			
			for(int i = 0;i < this.boneCount;i++){
				if(this.softBones[i] != null &&(!this.boneAttribute[i].freezed)){
					Vector3 axis = boneAttribute[i].rotationLimit?boneAttribute[i].rotationAxis:(rotationLimit?this.rotationAxis:Vector3.zero);
					float maxRot = boneAttribute[i].rotationLimit?boneAttribute[i].maxRotationAngle:(rotationLimit?this.maxRotationAngle:360);

					Vector3 globalVelocityScale_ = boneAttribute[i].useIndividualVelocityScale?boneAttribute[i].velocityScale:globalVelocityScale;
					// softBones[0] must exist here, so this needs at least one bone set up.
					// Passing null turns global colliders off for this component.
					this.softBones[i].DoUpdate(
						this.gravity,
						this.energyDecay,
						this.mass,
						this.stiffness,
						this.airFriction,
						this.radius,
						this.radiusScale,
						this.transform.TransformDirection(axis.normalized),
						maxRot,
						this.boneAxisValue,
						force,
						globalVelocityScale_,
						this.selfCollision,
						this.softBones,
						this.colliderFriction,
						this.useGlobalColliders?globalColliders:null,
						this.localColliders,
						loop,
						globalPos,
						this.softBones[0].transform.position,
						dt);
				}
			}
			
			// The tween runs after every bone has done its physics step, so it starts from this
			// frame's results.
			if(smoothTweening){
				Vector3 delta = Vector3.zero;
				bool deltaSet = false;
				for(int i = 0;i < this.boneCount;i++){
					if(this.softBones[i] != null &&(!this.boneAttribute[i].freezed)){
						if(this.highStiffnessTweenFix && !deltaSet){
							delta = this.boneTransform[i].position - this.prevBonePos[i];
							deltaSet = true;
						}
						
						Vector3 axis = boneAttribute[i].rotationLimit?boneAttribute[i].rotationAxis:(rotationLimit?this.rotationAxis:Vector3.zero);
						float maxRot = boneAttribute[i].rotationLimit?boneAttribute[i].maxRotationAngle:(rotationLimit?this.maxRotationAngle:360);

						Vector3 globalVelocityScale_ = boneAttribute[i].useIndividualVelocityScale?boneAttribute[i].velocityScale:globalVelocityScale;
						this.softBones[i].preSmoothUpdate(
							this.transform.TransformDirection(axis.normalized), 
							maxRot,this.boneAxisValue,
							globalVelocityScale_, 
							globalPos,
							delta);
					}
				}
				
				// The positions are stored after the tween, so the next frame's delta measures a
				// whole frame of movement. This loop also covers frozen bones.
				if(highStiffnessTweenFix){
					for(int i = 0;i < this.boneCount; i++){
						this.prevBonePos[i] = this.boneTransform[i].position;
					}
				}
			}
			
		}
		
		/// <summary>
		/// Bones fill the array in order, so the first null slot ends the search. If two bones
		/// share a name, only the first is replaced. A null attr is rejected and nothing changes.
		/// </summary>
		public bool setBoneAttribute(string boneName, BoneAttribute attr){
			if(attr == null){
				return false;
			}
			
			for(int i = 0;i < this.boneTransform.Length;i++){
				if(this.boneTransform[i] == null){
					return false;
				}
				
				if(this.boneTransform[i].name == boneName){
					this.boneAttribute[i] = attr;
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Returns null when no bone has this name or setup has not run. The object returned is the
		/// live one, not a copy.
		/// </summary>
		public BoneAttribute getBoneAttribute(string boneName){
			for(int i = 0;i < this.boneTransform.Length;i++){
				if(this.boneTransform[i] == null){
					return null;
				}
				
				if(this.boneTransform[i].name == boneName){
					return this.boneAttribute[i];
				}
			}
			return null;
		}
		
	
		/// <summary>
		/// Duplicates are not checked, so a collider added twice is updated twice per frame.
		/// </summary>
		public void addLocalCollider(PhysicalBoneCollider collider){
			this.localColliders.Add(collider);
		}
		
		public void removeLocalCollider(PhysicalBoneCollider collider){
			this.localColliders.Remove(collider);
		}
	}
	
	
}
