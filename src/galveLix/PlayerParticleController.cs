/*
 * Finds the left and right oil particle children on Awake, and play starts both. PlayerController
 * calls play whenever its state is set to uncontrollable.
 */
using UnityEngine;

namespace galveLix
{
    public class PlayerParticleController : MonoBehaviour
    {
        ParticleSystem _oilParticlesLeft;
        ParticleSystem _oilParticlesRight;

        public void Awake()
        {
            _oilParticlesLeft = transform.FindChild("PlayerOilParticlesLeft").GetComponent<ParticleSystem>();
            _oilParticlesRight = transform.FindChild("PlayerOilParticlesRight").GetComponent<ParticleSystem>();
        }

        public void play()
        {
            _oilParticlesLeft.Play();
            _oilParticlesRight.Play();
        }
    }
}
