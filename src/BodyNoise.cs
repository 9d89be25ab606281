/*
 * Jitters the child named Body each frame by easing its local position toward a new random point
 * on a sphere of radius 0.2, so it wobbles without drifting away.
 */
using System;
using UnityEngine;










namespace doodleRace
{
    public class BodyNoise : MonoBehaviour
    {
        private Transform bodyTransform;

        public BodyNoise()
        {

        }
        
        
        
        
        
        public void OnEnable() {
            bodyTransform = transform.FindChild("Body");
        }
        
        
        
        
        
        public void Update() {
            Vector3 targetPos = UnityEngine.Random.onUnitSphere * 0.2f;
            bodyTransform.localPosition = Vector3.Lerp(bodyTransform.localPosition, targetPos, 1.8f * Time.deltaTime);
        }
    }
}
