/*
 * Gives scene-wide singleton access to the home's light, so callers can get it or set its
 * intensity.
 */
using CommonBratalia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace HomeScene
{
    public class LightManager : SingletonMonoBehaviour<LightManager>
    {
        [SerializeField] private Light homeLight;

        public void SetIntensity(float val)
        {
            homeLight.intensity = val;
        }

        public Light GetLight()
        {
            return homeLight;
        }
    }
}
