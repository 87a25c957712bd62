/*
 * Defines console commands that reset the player model, grant the Divine or Sentry power-up when
 * both MainCode.tcenabled and the game's cheats are on, and toggle debug logging, all by reading
 * and writing static state on MainCode. PlySCBeam is a separate component that casts a ray each
 * frame along its object's forward direction and exposes where it stops on environment geometry
 * and a rotation facing out of that surface.
 */
using System;
using BepInEx;
using HarmonyLib;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using TMPro;
using UnityEngine.AddressableAssets;



namespace PlayableStreetcleaner
{
    public class ResetPlayer : GameConsole.ICommand
    {
        public string Name
        {
            get
            {
                return "ply-sc-resetplayer";
            }
        }

        public string Description
        {
            get
            {
                return "Reset the player model in case of errors.";
            }
        }

        public string Command
        {
            get
            {
                return "ply-sc-resetplayer";
            }
        }

        public void Execute(GameConsole.Console con, string[] args)
        {
            // Passes straight to MainCode and ignores any arguments.
            MainCode.ResetPlayer();
        }

    }
    public class GiveDivine : GameConsole.ICommand
    {
        public string Name
        {
            get
            {
                return "ply-sc-givedivinity";
            }
        }

        public string Description
        {
            get
            {
                return "";
            }
        }

        public string Command
        {
            get
            {
                return "ply-sc-givedivinity";
            }
        }

        public void Execute(GameConsole.Console con, string[] args)
        {
            // When tcenabled is false the command returns silently with no log message.
            if (MainCode.tcenabled)
            {
                if (MonoSingleton<CheatsController>.instance.cheatsEnabled)
                {
                    // Any current power-up other than Divine, including None or Sentry, is
                    // replaced. While Divine is active the command does nothing and its timer is
                    // not refreshed.
                    if (MainCode.currentpowerup == PowerUpType.None || MainCode.currentpowerup != PowerUpType.Divine)
                        {
                        MainCode.currentpowerup = PowerUpType.Divine;
                        // Sets the timer outright rather than adding to it, so each grant starts
                        // at 10.
                        MainCode.PowerUpTime = 10f;
                        MainCode.IsPoweredUp = true;
                        }
            }
                else
                {
                    MainCode.Log("Cheats aren't enabled!", 2);
                }
            }

        }
    }
    public class GiveSentry : GameConsole.ICommand
    {
        public string Name
        {
            get
            {
                return "ply-sc-giveturret";
            }
        }

        public string Description
        {
            get
            {
                return "";
            }
        }

        public string Command
        {
            get
            {
                return "ply-sc-giveturret";
            }
        }

        public void Execute(GameConsole.Console con, string[] args)
        {
            if (MainCode.tcenabled)
            {
                if (MonoSingleton<CheatsController>.instance.cheatsEnabled)
                {
                    // Grants only when no power-up is active, so it never replaces Divine.
                    if (MainCode.currentpowerup == PowerUpType.None)
                    {
                        MainCode.currentpowerup = PowerUpType.Sentry;
                        // Adds one to whatever PowerUpTime already held instead of setting it. For
                        // example, 0 becomes 1.
                        MainCode.PowerUpTime++;
                        MainCode.IsPoweredUp = true;
                    }
                }
                else
                {
                    MainCode.Log("Cheats aren't enabled!", 2);
                }
            }

        }
    }
    public class DebugLog : GameConsole.ICommand
    {
        public string Name
        {
            get
            {
                return "ply-sc-debug";
            }
        }

        public string Description
        {
            get
            {
                return "";
            }
        }

        public string Command
        {
            get
            {
                return "ply-sc-debug";
            }
        }

        public void Execute(GameConsole.Console con, string[] args)
        {
            // Negates before the next statement flips the flag, so the message shows the new
            // state. With Debugging false it prints "Debugging True".
            MainCode.Log("Debugging " + !MainCode.Debugging, 1);
            MainCode.Debugging = !MainCode.Debugging;
        }
    }

    class PlySCBeam : MonoBehaviour
    {
        public bool active = true;
        GameObject hitParticle;

        public Vector3 hitPosition;
        public Quaternion hitRotation;

        void Start()
        {
            // An empty GameObject used only as a transform helper to turn the hit normal into a
            // rotation. Unity runs Start before the first Update, so it exists when Update uses
            // it.
            hitParticle = new GameObject();
        }
        void FixedUpdate()
        {

        }
        void Update()
        {
            // These are the fallback values for a miss: a point 100 units ahead, and a normal
            // pointing back toward the emitter.
            hitPosition = transform.position + (transform.forward * 100);
            var hitNormal = transform.forward * -1;
            LayerMask mask = LayerMaskDefaults.Get(LMD.Environment);

            // Only environment-layer colliders count and triggers are ignored. The range matches
            // the 100-unit fallback.
            if (Physics.Raycast(transform.position, transform.forward, out RaycastHit raycastHit, 100, mask, QueryTriggerInteraction.Ignore))
            {
                hitPosition = raycastHit.point;
                hitNormal = raycastHit.normal;
            }

            hitParticle.transform.position = hitPosition;
            // Assigning forward yields a rotation that points along the normal, which is read back
            // into hitRotation.
            hitParticle.transform.forward = hitNormal;
            hitRotation = hitParticle.transform.rotation;
        }
    }
}
