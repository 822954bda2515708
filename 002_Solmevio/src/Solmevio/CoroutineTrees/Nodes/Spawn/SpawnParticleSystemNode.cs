/*
 * Spawns a particle-system prefab through the generic component spawner. It then scales the start
 * size of the system and every child system, starts playback if it is not already playing, and can
 * wait for it to stop and destroy it.
 */
using System.Collections;
using UnityEngine;

namespace Solmevio.CoroutineTrees.Nodes.Spawn
{
    public class SpawnParticleSystemNode : SpawnComponentNode<ParticleSystem>
    {
        public bool m_bWaitUntilFinished;
        public bool m_bDestroyWhenDone;

        [Tooltip("Scales the start size of the Particle System and all of its children before playing it by this factor.")]
        public float m_fStartSizeScale = 1;

        public override string NodeDescription
        {
            get
            {
                return "Spawns a Particle System at a target location.";
            }
        }

        protected override IEnumerator ProcessCreatedComponent(ParticleSystem pComponent)
        {
            ParticleSystem[] pChildSystems = pComponent.GetComponentsInChildren<ParticleSystem>();
            for(int i = 0; i < pChildSystems.Length; ++i)            
            {
                // A factor of zero is skipped, so that setting cannot shrink the particles to
                // nothing. GetComponentsInChildren also returns the root system, so the root is
                // scaled here too.
                if (m_fStartSizeScale != 0)
                {
                    pChildSystems[i].startSize *= m_fStartSizeScale;
                }
            }

            if(!pComponent.isPlaying)
            {
                pComponent.Play();
            }

            // Looping systems are not waited on, since isPlaying would stay true and the step
            // would never finish.
            if(m_bWaitUntilFinished && !pComponent.loop)
            {
                while(pComponent.isPlaying)
                {
                    yield return null;
                }
            }

            if(m_bDestroyWhenDone)
            {
                Object.Destroy(pComponent.gameObject);
            }

            yield break;
        }
    }
}
