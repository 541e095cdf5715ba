using UnityEngine;
using System.Collections.Generic;
namespace MelroNex{
	/// <summary>
	/// One bone of a chain. It simulates the bone's tip as a point mass at the bone's length and
	/// turns the bone so that its axis points at that tip.
	/// </summary>
	public class PhysicalBoneBase {
		
		public Transform transform;
		
		private BoneAttribute attribute;
		
		// The local rotation at setup: the rest pose relative to the parent.
		private Quaternion initLocalRotation;
		
		private float length;
		
		// The simulated tip, in world space.
		private Vector3 tipPos;
		private Vector3 velocity;
		
		// The tween between two physics steps, for smoothTweening.
		private Vector3 tweenFrom;
		private Vector3 tweenTo;
		
		public PhysicalBoneBase(Transform tf, BoneAttribute attr, Vector3 tip, int deep, int index){
			this.transform = tf;
			this.attribute = attr;
			this.initLocalRotation = tf.localRotation;
			this.length = Vector3.Distance(tf.position, tip);
			this.tipPos = tip;
			this.velocity = Vector3.zero;
			this.tweenFrom = tip;
			this.tweenTo = tip;
		}
		
		// The rotation the bone has in its rest pose, under its parent's current pose.
		private Quaternion restRotation(){
			return (this.transform.parent != null ? this.transform.parent.rotation : Quaternion.identity) * this.initLocalRotation;
		}
		
		/// <summary>
		/// Runs loop steps of dt seconds on the tip, then turns the bone at it.
		/// </summary>
		public void DoUpdate(float gravity, float energyDecay, float mass, float stiffness, float airFriction, float radius, float radiusScale,
			Vector3 limitAxis, float maxRot, Vector3 boneAxis, Vector3 force, Vector3 velocityScale, bool selfCollision, PhysicalBoneBase[] bones,
			bool colliderFriction, List<PhysicalBoneCollider> globalColliders, List<PhysicalBoneCollider> localColliders, float loop,
			Vector3 globalPos, Vector3 rootPos, float dt){
			
			if(this.attribute.useIndividualAttribute){
				mass = this.attribute.mass;
				stiffness = this.attribute.stiffness;
				airFriction = this.attribute.airFriction;
			}
			if(this.attribute.useIndividualRadius){
				radius = this.attribute.radius;
			}
			float r = radius * radiusScale;
			
			Vector3 origin = this.transform.position;
			Vector3 restDir = this.restRotation() * boneAxis.normalized;
			Vector3 restTip = origin + restDir * this.length;
			
			for(int n = 0;n < loop;n++){
				Vector3 acc = (Vector3.down * gravity + force + (restTip - this.tipPos) * stiffness - this.velocity * airFriction) / mass;
				this.velocity = (this.velocity + acc * dt) * energyDecay;
				this.tipPos += Vector3.Scale(this.velocity, velocityScale) * dt;
				
				this.keepLength(origin, restDir, limitAxis, maxRot);
				
				this.collide(globalColliders, r, colliderFriction);
				this.collide(localColliders, r, colliderFriction);
				
				// Null past the last bone.
				if(selfCollision){
					for(int i = 0;i < bones.Length && bones[i] != null;i++){
						Vector3 d = this.tipPos - bones[i].tipPos;
						if(bones[i] != this && d.magnitude < r * 2){
							this.tipPos = bones[i].tipPos + (d.magnitude > 0 ? d.normalized : restDir) * r * 2;
						}
					}
				}
				
				this.keepLength(origin, restDir, limitAxis, maxRot);
			}
			
			this.lookAt(this.tipPos, boneAxis);
		}
		
		// Puts the tip back at the bone's length, and within maxRot degrees of the rest direction (only about limitAxis where that is set).
		private void keepLength(Vector3 origin, Vector3 restDir, Vector3 limitAxis, float maxRot){
			Vector3 dir = (this.tipPos - origin).normalized;
			if(dir == Vector3.zero){
				dir = restDir;
			}
			if(limitAxis != Vector3.zero){
				Vector3 a = Vector3.ProjectOnPlane(restDir, limitAxis);
				Vector3 b = Vector3.ProjectOnPlane(dir, limitAxis);
				float angle = Mathf.Atan2(Vector3.Dot(Vector3.Cross(a, b), limitAxis), Vector3.Dot(a, b)) * Mathf.Rad2Deg;
				dir = Quaternion.AngleAxis(Mathf.Clamp(angle, -maxRot, maxRot), limitAxis) * restDir;
			}else{
				float angle = Vector3.Angle(restDir, dir);
				if(angle > maxRot){
					dir = Quaternion.Slerp(Quaternion.identity, Quaternion.FromToRotation(restDir, dir), maxRot / angle) * restDir;
				}
			}
			Vector3 moved = origin + dir * this.length;
			// The part of the velocity along the bone is lost to the length.
			this.velocity -= Vector3.Project(this.velocity, dir);
			this.tipPos = moved;
		}
		
		// Pushes the tip out of each collider by r, taking the velocity into the surface away.
		private void collide(List<PhysicalBoneCollider> colliders, float r, bool colliderFriction){
			if(colliders == null){
				return;
			}
			for(int i = 0;i < colliders.Count;i++){
				PhysicalBoneCollider c = colliders[i];
				if(c == null || !c.enabled || c.collider == null || Vector3.Distance(this.tipPos, c.position) > c.PERadius + r){
					continue;
				}
				
				Vector3 pushed = this.tipPos;
				Vector3 normal = Vector3.zero;
				if(c.colliderType == PhysicalBoneCollider.ColliderTypes.Sphere){
					Vector3 d = this.tipPos - c.position;
					if(d.magnitude < c.radius + r){
						normal = d.magnitude > 0 ? d.normalized : Vector3.up;
						pushed = c.position + normal * (c.radius + r);
					}
				}else if(c.colliderType == PhysicalBoneCollider.ColliderTypes.Capsule){
					// In the collider's frame the capsule's segment lies along z.
					Vector3 local = c.transformInverse(this.tipPos);
					Vector3 nearest = new Vector3(0, 0, Mathf.Clamp(local.z, -c.length / 2, c.length / 2));
					Vector3 d = local - nearest;
					if(d.magnitude < c.radius + r){
						Vector3 n = d.magnitude > 0 ? d.normalized : Vector3.right;
						pushed = c.transform(nearest + n * (c.radius + r));
						normal = c.GetCylinderAxisRotation() * n;
					}
				}else if(c.colliderType == PhysicalBoneCollider.ColliderTypes.Box){
					Vector3 local = c.transformInverse(this.tipPos);
					Vector3 h = c.halfSize;
					Vector3 nearest = new Vector3(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y), Mathf.Clamp(local.z, -h.z, h.z));
					Vector3 d = local - nearest;
					Vector3 n = Vector3.zero;
					if(d == Vector3.zero){
						// Inside: out through the nearest face.
						float dx = h.x - Mathf.Abs(local.x), dy = h.y - Mathf.Abs(local.y), dz = h.z - Mathf.Abs(local.z);
						n = dx <= dy && dx <= dz ? new Vector3(local.x < 0 ? -1 : 1, 0, 0) : dy <= dz ? new Vector3(0, local.y < 0 ? -1 : 1, 0) : new Vector3(0, 0, local.z < 0 ? -1 : 1);
						nearest = local + Vector3.Scale(n, new Vector3(dx, dy, dz));
					}else if(d.magnitude < r){
						n = d.normalized;
					}
					if(n != Vector3.zero){
						pushed = c.transform(nearest + n * r);
						normal = c.GetCylinderAxisRotation() * n;
					}
				}else if(c.colliderType == PhysicalBoneCollider.ColliderTypes.Terrain){
					// The stand-in's terrain is flat at its transform's height, over terrainData.size in x and z.
					Vector3 size = c.terCollider.terrainData.size;
					Vector3 o = c.position;
					if(this.tipPos.x >= o.x && this.tipPos.x <= o.x + size.x && this.tipPos.z >= o.z && this.tipPos.z <= o.z + size.z && this.tipPos.y < o.y + r){
						normal = Vector3.up;
						pushed = new Vector3(this.tipPos.x, o.y + r, this.tipPos.z);
					}
				}
				
				if(normal != Vector3.zero){
					this.tipPos = pushed;
					float into = Vector3.Dot(this.velocity, normal);
					if(into < 0){
						this.velocity -= normal * into;
					}
					if(colliderFriction && c.material != null){
						Vector3 slide = Vector3.ProjectOnPlane(this.velocity, normal);
						this.velocity -= slide * Mathf.Clamp01(c.material.dynamicFriction);
					}
				}
			}
		}
		
		// Turns the bone so that boneAxis points at p.
		private void lookAt(Vector3 p, Vector3 boneAxis){
			Quaternion rest = this.restRotation();
			Vector3 dir = p - this.transform.position;
			if(dir.sqrMagnitude > 0){
				this.transform.rotation = Quaternion.FromToRotation(rest * boneAxis, dir) * rest;
			}
		}
		
		/// <summary>
		/// Starts a tween from the tip last shown, moved by delta, to the new simulated tip, and shows its start.
		/// </summary>
		public void preSmoothUpdate(Vector3 limitAxis, float maxRot, Vector3 boneAxis, Vector3 velocityScale, Vector3 globalPos, Vector3 delta){
			this.tweenFrom = this.tweenTo + delta;
			this.tweenTo = this.tipPos;
			this.lookAt(this.tweenFrom, boneAxis);
		}
		
		/// <summary>
		/// Turns toward the point t (0 to 1) of the way along the tween.
		/// </summary>
		public void smoothUpdate(Vector3 limitAxis, float maxRot, Vector3 boneAxis, Vector3 globalPos, Vector3 velocityScale, Vector3 delta, float t){
			this.lookAt(Vector3.Lerp(this.tweenFrom, this.tweenTo, t) + delta, boneAxis);
		}
		
		/// <summary>
		/// Turns at the simulated tip.
		/// </summary>
		public void simpleUpdate(Vector3 limitAxis, float maxRot, Vector3 boneAxis, Vector3 globalPos, Vector3 velocityScale){
			this.lookAt(this.tipPos, boneAxis);
		}
	}
}
