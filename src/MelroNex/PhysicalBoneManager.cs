/*
 * Drives the bone simulation with a fixed time step. Each LateUpdate refreshes the registered
 * global colliders, turns accumulated frame time into a whole number of steps, and passes every
 * active root bone the summed force, the colliders, the step count and the manager's position. The
 * force is the constant force plus a random share of randomForce and, when receiveWind is set, the
 * scaled wind from active PhysicalBoneWindZone objects. Frames too short for a step call
 * DoSimpleUpdate instead.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelroNex
{	
	public class PhysicalBoneManager : MonoBehaviour {

		public List<PhysicalBone> boneRoots = new List<PhysicalBone> ();
		
		public Vector3 force = Vector3.zero ;
		public Vector3 randomForce = Vector3.zero ;

        public bool receiveWind = true;
        public float windZoneScale = 1.0f;
		public List<PhysicalBoneCollider> globalColliders = new List<PhysicalBoneCollider>();

		
		/// <summary>
		/// Steps per second; 60 gives dt = 1/60 ≈ 0.0167 s.
		/// </summary>
		public int solveRate = 60;
		
		float time ;
		float dt;

        public RangeAttribute attibute;
        
		void Start () 
		{
			time = 0;
		}

        //physicalbonecollider use Script Execution Order to guarantee this script Update after physical bone collider 
        void LateUpdate()
        {
            dt = 1 / (float)solveRate;

            // for update collilder change during runtime
            for (int i = 0; i < globalColliders.Count; i++)
            {
                // Colliders refresh before any bone steps, so bones see this frame's collider
                // poses; destroyed or disabled entries are skipped.
                PhysicalBoneCollider col = globalColliders[i];
                if (col && col.isActiveAndEnabled)
                {
                    col.DoUpdate();
                }
            }

            time += Time.deltaTime;
            int step = 0;
            // Leftover time carries to the next frame. For example, with deltaTime 0.04 and dt
            // 1/60 this gives 2 steps and about 0.0067 s left over.
            while (time >= dt)
            {
                step++;
                time -= dt;
            }

            if (step > 0)
            {

                // One random draw per frame, shared by every root and step; e.g. randomForce
                // (0,0,4) with a draw of 0.25 adds (0,0,1).
                Vector3 fsum = force + Vector3.Lerp(Vector3.zero, randomForce, UnityEngine.Random.Range(0.0f, 1.0f));
                if (receiveWind)
                {
                    fsum += getWindZoneForce() * windZoneScale;
                }

                for (int i = 0; i < boneRoots.Count; ++i)
                {
                    PhysicalBone root = boneRoots[i];
                    if (root != null && root.isActiveAndEnabled)
                    {
                        root.DoUpdate(fsum, globalColliders, step, transform.position, dt);
                    }
                }
            }
            else
            {

                for (int i = 0; i < boneRoots.Count; ++i)
                {
                    PhysicalBone root = boneRoots[i];
                    if (root != null && root.isActiveAndEnabled)
                    {
                        // time / dt here lies in 0..1, the fraction of the next step already
                        // elapsed.
                        root.DoSimpleUpdate(transform.position, time / dt);
                    }
                }
            }
        }
        /// <summary>
        /// List.Add accepts duplicates, so a root added twice updates twice; Remove drops only the
        /// first match.
        /// </summary>
        public void addBoneRoot(PhysicalBone bone){
			boneRoots.Add (bone);
		}
		public void removeBoneRoot(PhysicalBone bone){
			boneRoots.Remove (bone);
		}

		public void addGlobalCollider(PhysicalBoneCollider collider){
			globalColliders.Add (collider);
		}
		public void removeGlobalCollider(PhysicalBoneCollider collider){
			globalColliders.Remove (collider);
		}

		// direction force is not added, so boneRoots move in turned direction.
		Vector3 getWindZoneForce()
        {
            // Searches the whole scene on each call, once per frame that has at least one step.
            PhysicalBoneWindZone[] windZones = GameObject.FindObjectsOfType<PhysicalBoneWindZone>();
            if (windZones.Length == 0)
            {
                return Vector3.zero;
            }

            Vector3 force = Vector3.zero;
            for (int i = 0; i < windZones.Length; i++)
            {
                PhysicalBoneWindZone windZone = windZones[i];
                if (windZone.isActiveAndEnabled)
                {
                    // Each zone is sampled at the manager's transform, so all roots get the same
                    // wind.
                    force += windZone.getWindForce(transform);
                }
            }
            return force;
        }
	}
}
