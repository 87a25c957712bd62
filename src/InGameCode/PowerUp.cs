/*
 * Grants a power-up when a collider tagged Player enters this pickup's trigger, writing the type
 * and duration into MainCode's static state. A Divine pickup overrides any non-Divine active
 * power-up, while other types only apply when none is active. The pickup then hides or destroys
 * its linked object and destroys itself.
 */
using System;
using UnityEngine;
using Configgy;

namespace PlayableStreetcleaner.InGameCode
{
    internal class PowerUp : MonoBehaviour
    {
        public PowerUpType type = PowerUpType.None;
        public Transform position;
        public Transform toDestroy;

        public bool DestroyCompletely = false;

        private void Start()
        {
         
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                MainCode.Log("hit player");
                // Divine replaces any other active power-up, but other types only take over when
                // none is active. For example, a Tank pickup taken during Sentry leaves Sentry
                // current.
                if (MainCode.currentpowerup == PowerUpType.None || (MainCode.currentpowerup!=PowerUpType.Divine && type==PowerUpType.Divine))
                {
                    MainCode.currentpowerup = type;
                }
                // Each Sentry pickup adds one second to the power-up time unless Divine is active.
                if (type == PowerUpType.Sentry && MainCode.currentpowerup!=PowerUpType.Divine)
                {
                    MainCode.PowerUpTime += 1f;
                    MainCode.timer = 1f;
                }
                if(type == PowerUpType.Divine)
                {
                    MainCode.PowerUpTime = 10;
                    GameObject.Instantiate(MainCode.Fetch<GameObject>("Assets/Particles/Breaks/VirtueShatterExplosionless.prefab"), MonoSingleton<NewMovement>.instance.transform.position, MonoSingleton<NewMovement>.instance.transform.rotation);
                    MonoSingleton<CameraController>.instance.CameraShake(0.25f);
                    MonoSingleton<TimeController>.Instance.ParryFlash();
                }
                if (type == PowerUpType.Tank)
                {
                    MainCode.PowerUpTime = 10;
                }
                MainCode.IsPoweredUp = true;
                // Without an assigned position, the pickup's own transform is used, and the Sentry
                // head effect only spawns when a position was assigned.
                if (position == null)
                {
                    position = transform;
                }
                else
                {
                    if (type == PowerUpType.Sentry)
                    {
                        GameObject.Instantiate(MainCode.Fetch<GameObject>("Assets/Particles/Blood/BS Head.prefab"), position.position, Quaternion.identity);
                    }
                }
                if(toDestroy!=null)
                {
                    if (DestroyCompletely) UnityEngine.Object.Destroy(toDestroy.gameObject);
                    else toDestroy.localScale = Vector3.zero;
                }
                Destroy(gameObject);
            }
        }

    }
}
