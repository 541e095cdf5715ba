/*
 * Produces a fluctuating wind strength each frame and returns it as a force vector for a target
 * transform. Settings come from a Unity WindZone on the same object when there is one, otherwise
 * from the inspector fields. Update eases two random signals toward new targets on separate
 * timers, and getWindForce turns the resulting strength into either a push along the zone's
 * forward axis or a radial push that fades with distance.
 */
using UnityEngine;

namespace MelroNex
{

    [ExecuteInEditMode]
	public class PhysicalBoneWindZone : MonoBehaviour {

        public bool useUnityWindZone = true;
        public WindZone windZone;
        public WindZoneMode windMode;
        public float windMain = 1f;
        public float windTurbulence = 1f;
        public float windPulseFrequency = 0.5f;
        public float windPulseMagnitude = 0.01f;
        public float radius = 20.0f;

		//These parameters are for generate disordered force, not maching wind realworld.
		// Too disordered for grass leap. 
		float prevRand1 = 0.0f;
		float prevRand2 = 0.0f;
		
		float rand1 = 0.0f;
		float rand2 = 0.0f;
		
		float windForce = 0.0f;
		
		float forceTimer1 = 0.0f;
        float forceTime1 = 1.0f;

        float forceTimer2 = 0.0f;
        float forceTime2 = 0.1f;

		// Use this for initialization
		void Start () 
		{
			windZone = gameObject.GetComponent<WindZone>();
			if (windZone == null)
            {
                useUnityWindZone = false;
            }

			rand1 = UnityEngine.Random.Range (0.0f, 0.8f);
			rand2 = UnityEngine.Random.Range (0.0f, 1.0f);
		}
		
		// Update is called once per frame
		void Update () 
		{
			// Copied every frame, so edits to the WindZone take effect at once.
			if (useUnityWindZone && windZone != null) {
				windMode = windZone.mode;
				windMain = windZone.windMain;
				windTurbulence = windZone.windTurbulence;
				windPulseFrequency = windZone.windPulseFrequency;
				windPulseMagnitude = windZone.windPulseMagnitude;
				radius = windZone.radius;
			}
			
			float wind1 = 0.0f;
			float wind2 = 0.0f;
			
			forceTimer1 += Time.deltaTime;
			forceTimer2 += Time.deltaTime;

            if (forceTimer1 < forceTime1)
            {
                // Eases over one second from the previous random value to the next. The +0.2 keeps
                // wind1 within 0.2..1.0.
                wind1 = Mathf.Lerp(prevRand1, rand1, forceTimer1 / forceTime1) + 0.2f;
            }
            else
            {
                wind1 = rand1 + 0.2f;
                prevRand1 = rand1;
                rand1 = UnityEngine.Random.Range(0.0f, 0.8f);

                // to ignore residual part if Time.deltaTime == 1/60
                forceTimer1 = 0;
            }

            // The period is forceTime2 / windPulseFrequency, e.g. 0.1 / 0.5 = 0.2 s; with
            // frequency 0 it is infinite and wind2 stays at prevRand2.
            if (forceTimer2 < (forceTime2/ windPulseFrequency))
            {
                wind2 = Mathf.Lerp(prevRand2, rand2, forceTimer2 / (forceTime2 / windPulseFrequency));
            }
            else
            {
                wind2 = rand2;
                prevRand2 = rand2;
                rand2 = UnityEngine.Random.Range(0.0f, 1.0f);
                forceTimer2 = 0;
            }
			
			// Steady wind grows with wind1 squared and gusts with wind2 cubed; with defaults,
			// wind1 0.6 and wind2 0.5 give 0.36·20 + 0.125·20·0.01 = 7.225.
			windForce = wind1 * wind1 * windMain * 20 + wind2 * wind2 * wind2 * windMain * windTurbulence * 20 * windPulseMagnitude;
		}

		/// <summary>
		/// Directional mode ignores distance; any other mode pushes away from the zone centre with
		/// linear falloff, e.g. distance 5 and radius 20 scale by 0.75, and a target at the centre
		/// gets zero.
		/// </summary>
		public Vector3 getWindForce (Transform target)
        {
            if (windMode == WindZoneMode.Directional)
            {
                return transform.forward * windForce;
            }
            else
            {
                float distance = Vector3.Distance(transform.position, target.position);
                if (distance > radius)
                    return Vector3.zero;
                else
                    return (target.position - transform.position).normalized * windForce * (1f - distance / radius);
            }
		}
	}
}
