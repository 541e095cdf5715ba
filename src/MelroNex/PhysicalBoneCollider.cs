/*
 * Reads the Collider on the same GameObject and keeps a scaled, world-space description of it
 * (centre, radius, capsule length, box size, rotation) for other code to query. Start classifies
 * the collider once and rejects unsupported types. DoUpdate must then run each frame, as
 * PhysicalBoneManager does for its global colliders, to refresh the values from the current
 * transform. transform and transformInverse convert points between world space and the shape's own
 * frame, built from rotation and the scaled centre offset.
 */
using UnityEngine;

namespace MelroNex
{	
	[ExecuteInEditMode]
	public class PhysicalBoneCollider : MonoBehaviour
	{
		[HideInInspector]
		public float radius = 0.1f ;
		[HideInInspector]
		public float length = 1f ;
		
		[HideInInspector]
		public bool enabled = true;

        [HideInInspector]
        public Collider collider;
        [HideInInspector]
        public PhysicMaterial material;
        [HideInInspector]
        public ColliderTypes colliderType;
        [HideInInspector]
        public Vector3 Offset;
        [HideInInspector]
        public Vector3 position;

        //additional parameters for box collider
        [HideInInspector]
        public float maxLength;//diagonal length of the box
        [HideInInspector]
        public Vector3 size;
        [HideInInspector]
        public Vector3 halfSize;

        Vector3 scale;

		Vector3 prevPosition;
		
		/// <summary>
		/// Shape frame orientation; for a capsule its local z axis runs along the capsule axis.
		/// </summary>
		Quaternion rotation = Quaternion.identity ;
        Quaternion prevRotation;

        Vector3 prevScale;

        SphereCollider sphCollider;
        CapsuleCollider capCollider;
        [HideInInspector]
        public TerrainCollider terCollider;
        [HideInInspector]
        public BoxCollider boxCollider;

        [HideInInspector]
        public float PERadius;
		
		/// <summary>
		/// Matches exact runtime types, so a subclass of these colliders hits the throwing branch;
		/// with no collider it returns and DoUpdate does nothing.
		/// </summary>
		void Start ()
		{
            collider = GetComponent<Collider>();

            if (collider == null)
                return;

            material = collider.material;

			// Radius and centre are unscaled here; DoUpdate replaces them with scaled values.
			if(collider.GetType() == typeof(SphereCollider)){
				colliderType = ColliderTypes.Sphere;
				sphCollider = (SphereCollider)collider;
				radius = sphCollider.radius;
				Offset = sphCollider.center;
			}else if(collider.GetType() == typeof(CapsuleCollider)){
                colliderType = ColliderTypes.Capsule;
				capCollider = (CapsuleCollider)collider;
				radius = capCollider.radius;
				Offset = capCollider.center;
            }
            else if (collider.GetType() == typeof(TerrainCollider))
            {
                colliderType = ColliderTypes.Terrain;
                terCollider = (TerrainCollider)collider;
            }
            else if (collider.GetType() == typeof(BoxCollider))
            {
                colliderType = ColliderTypes.Box;
                boxCollider = (BoxCollider)collider;
            }
            else{
				// This is the class's own field, which DoUpdate checks, so the collider is skipped
				// afterwards.
				this.enabled = false;
				
				throw new UnityException("The bone collider just can use SphereCollider, CapsuleCollider, BoxCollider and TerrainCollider :" + gameObject.name);
			}
		}

        //For collider transform will change during runtime  
        public void DoUpdate()
        {
            if (collider == null)
                return;

            // Absolute values keep mirrored (negative) scales from shrinking radii and lengths.
            scale = collider.transform.lossyScale;
            scale.x = Mathf.Abs(scale.x);
            scale.y = Mathf.Abs(scale.y);
            scale.z = Mathf.Abs(scale.z);

            if (enabled && collider != null)
            {
                if (collider.GetType() == typeof(CapsuleCollider))
                {
                    colliderType = ColliderTypes.Capsule;
                    capCollider = (CapsuleCollider)collider;
                    Offset = capCollider.center;
                    Offset.x *= collider.transform.lossyScale.x;
                    Offset.y *= collider.transform.lossyScale.y;
                    Offset.z *= collider.transform.lossyScale.z;

                    radius = capCollider.radius;
                    length = capCollider.height;

                    prevPosition = position;
                    position = collider.transform.position + collider.transform.TransformDirection(Offset);

                    // Direction 0, 1 or 2 picks the X, Y or Z axis, and LookRotation aims the
                    // frame's z axis along it. For example, height 2, radius 0.5, direction 1 and
                    // scale (2,3,2) give radius 0.5·2 = 1, length 2·3 − 2 = 4 and PERadius 5.
                    switch (capCollider.direction)
                    {
                        case 0:
                            rotation = Quaternion.LookRotation(Vector3.right);
                            radius *= Mathf.Max(scale.y, scale.z);
                            length = length * scale.x - radius * 2f;
                            break;
                        case 1:
                            rotation = Quaternion.LookRotation(Vector3.up);
                            radius *= Mathf.Max(scale.x, scale.z);
                            length = length * scale.y - radius * 2f;
                            break;
                        case 2:
                            rotation = Quaternion.LookRotation(Vector3.forward);
                            radius *= Mathf.Max(scale.y, scale.x);
                            length = length * scale.z - radius * 2f;
                            break;
                        default:
                            rotation = Quaternion.identity;
                            break;
                    }

                    // A capsule shorter than its two caps gets length 0 and acts as a sphere.
                    length = length < 0f ? 0f : length;

                    rotation = collider.transform.rotation * rotation;
                    PERadius = (length + radius);
                }
                else if (collider.GetType() == typeof(SphereCollider))
                {
                    colliderType = ColliderTypes.Sphere;
                    sphCollider = (SphereCollider)collider;
                    Offset = sphCollider.center;
                    Offset.x *= collider.transform.lossyScale.x;
                    Offset.y *= collider.transform.lossyScale.y;
                    Offset.z *= collider.transform.lossyScale.z;

                    // Non-uniform scale reduces to its largest axis, e.g. radius 0.5 at scale
                    // (1,3,2) gives 1.5.
                    radius = sphCollider.radius * Mathf.Max(scale.x, scale.y, scale.z);

                    prevPosition = position;
                    position = collider.transform.position + collider.transform.TransformDirection(Offset);

                    PERadius = radius;
                }
                else if (collider.GetType() == typeof(BoxCollider))
                {
                    colliderType = ColliderTypes.Box;
                    boxCollider = (BoxCollider)collider;

                    Offset = boxCollider.center;
                    Offset.x *= collider.transform.lossyScale.x;
                    Offset.y *= collider.transform.lossyScale.y;
                    Offset.z *= collider.transform.lossyScale.z;

                    size = boxCollider.size;
                    size.x *= collider.transform.lossyScale.x;
                    size.y *= collider.transform.lossyScale.y;
                    size.z *= collider.transform.lossyScale.z;

                    halfSize = size / 2f;

                    // Half the diagonal: size (1,2,2) gives sqrt(9)/2 = 1.5, the same value
                    // PERadius gets from halfSize.
                    maxLength = Mathf.Sqrt(size.x*size.x + size.y*size.y + size.z*size.z) / 2f;

                    prevPosition = position;
                    position = collider.transform.position + collider.transform.TransformDirection(Offset);
                    rotation = collider.transform.rotation;

                    PERadius = halfSize.magnitude;
                }
                else if (collider.GetType() == typeof(TerrainCollider))
                {
                    colliderType = ColliderTypes.Terrain;
                    terCollider = (TerrainCollider)collider;

                    // Terrains use the transform position with no offset or rotation, and
                    // prevPosition is left unchanged.
                    position = collider.transform.position;

                    PERadius = terCollider.terrainData.size.magnitude;
                }

                prevRotation = collider.transform.rotation;
                prevScale = collider.transform.lossyScale;
            }
        }

        public Quaternion GetCylinderAxisRotation()
        { 
               return rotation;
        }

        /// <summary>
        /// Subtracts the centre rebuilt from the transform at this moment, then undoes the rotation
        /// stored by the last DoUpdate.
        /// </summary>
        public Vector3 transformInverse(Vector3 point)
        {
            return (Quaternion.Inverse(rotation) * (point - collider.transform.position - collider.transform.TransformDirection(Offset)));
        }

        /// <summary>
        /// Inverse of transformInverse, so transform(transformInverse(p)) returns p.
        /// </summary>
        public Vector3 transform(Vector3 point)
        {
            return (rotation * point) + collider.transform.position + collider.transform.TransformDirection(Offset);
        }

        public enum ColliderTypes
        {
            Sphere,
            Capsule,
            Box,
            Terrain,
        };
	}
}
