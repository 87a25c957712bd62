/*
 * Turns the player into a streetcleaner model and changes how the game reacts while that mode is
 * on. Awake builds the Configgy settings, loads the "plysc" asset bundle beside the plugin DLL and
 * hooks scene changes. Start then applies every Harmony patch in this assembly. OnSceneChange sets
 * the static tcenabled flag, and most patches read it to choose between their own logic and the
 * game's. ResetPlayer calls MakeStreetcleaner to build the model under the player. The patches
 * recognise that model and its parts through the PlayerSCID and PlayableStreetcleanerPatchID
 * marker components. Beam, explosion, projectile, parry, overheal, power-up drop, save-slot and V2
 * appearance code all depend on that shared static state.
 */
using BepInEx;
using UnityEngine;
using HarmonyLib;
using System.IO;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;
using PlayableStreetcleaner.InGameCode;
using System.Reflection;
using UnityEngine.UI;
using Configgy;
using TMPro;
using PlayableStreetcleaner.IdentifierCode;
using BepInEx.Bootstrap;
using ULTRAKILL.Cheats;
using Debug = UnityEngine.Debug;

namespace PlayableStreetcleaner
{
    /// <summary>
    /// BepInEx creates this plugin from the attribute. The hard dependency stops the chainloader
    /// from loading it without Configgy, which supplies ConfigBuilder and the Configgable settings
    /// below.
    /// </summary>
    [BepInPlugin("nimbral.plysc", "Playable Streetcleaner", "1.1.9")]
    [BepInDependency("Hydraxous.ULTRAKILL.Configgy", BepInDependency.DependencyFlags.HardDependency)]
    public class MainCode : BaseUnityPlugin
    {
        private static bool tp = false;
        /// <summary>
        /// Set by OnSceneChange and read by most patches. When it is false, those patches return
        /// true or exit early, so the game's original methods run unchanged, and ResetPlayer
        /// refuses to build a model.
        /// </summary>
        public static bool tcenabled = false;
        /// <summary>
        /// Static, so it is loaded at most once per process, in Awake. FetchFromBundle and
        /// OnSceneChange read it without a null check, so Awake must run before either is used.
        /// </summary>
        public static AssetBundle tcbundle;
        /// <summary>
        /// Prefab template loaded in Awake. MakeStreetcleaner instantiates a copy of it for each
        /// rebuild.
        /// </summary>
        public static GameObject streetcleaner;
        /// <summary>
        /// The live model that ResetPlayer builds. ResetPlayer destroys it and replaces it on each
        /// reset.
        /// </summary>
        public static GameObject streetcleanerlocal;
        /// <summary>
        /// Second model built inactive by MakeStreetcleaner. Any earlier instance is destroyed
        /// first, so at most one exists from this code.
        /// </summary>
        public static GameObject streetcleanerdivine;
        /// <summary>
        /// Beam object on the model. MakeStreetcleaner tags it and its matching children with
        /// PlayableStreetcleanerPatchID, so LimitBeamRange replaces their ContinuousBeam update. It
        /// starts inactive.
        /// </summary>
        public static GameObject hurtbox;
        /// <summary>
        /// Instantiated only the first time MakeStreetcleaner runs while it is null. Later builds
        /// reuse it and only hide it again.
        /// </summary>
        public static GameObject tpmarker;
        /// <summary>
        /// The model's "Fire" child. Its CopyPositionAndRotation follows an empty placed in front
        /// of the player, so the firing point tracks the player.
        /// </summary>
        public static GameObject firepoint;
        public static GameObject posandrot;
        public static GameObject breathingnoises;
        public static GameObject divinebreathing;
        public static GameObject flamethrowergrip;
        public static GameObject turretgun;
        /// <summary>
        /// Filled by GetHats in the same order as the children of "Custom hats" under the head, so
        /// hats[i] is the i-th child.
        /// </summary>
        public static GameObject[] hats;
        //This value will be true if the mod can activate certain ability related things, plays sounds, messages, etc
        static bool candoshit;
        //This value will be true if the mod should set the player back into the menu because it doesnt think youre playing ultrakill
        static bool cansendtomenu;
        //Timer used for time when damaged or other activities are used
        public static float timer = 0;
        //Timer used for time when deflecting
        public static float timer2 = 0;
        public static float timer3 = 0;
        public static float timer4 = 0;
        public static float swordreturntimer = 0;
        static GameObject beam;
        static PlySCBeam bgbeam;
        static GameObject sword;
        static GameObject swordinhand;
        static GameObject grenadeready;
        static bool canping = false;
        static bool canping2 = false;
        static bool swording = false;
        static bool swording2 = false;
        static bool lmbtutorial = false;
        static bool cantpprompt = false;
        /// <summary>
        /// Configgable fields are picked up by ConfigBuilder.Build in Awake and appear in the
        /// settings menu. The default key is E.
        /// </summary>
        [Configgable("", "Firstperson key", 0, "Key to toggle first-person mode")] private static ConfigKeybind thirdperson = new ConfigKeybind(KeyCode.E);
        /// <summary>
        /// The options come from Enum.GetValues, which returns them sorted by value, so index 0
        /// selects Toggle (1) and Hold (2) is second.
        /// </summary>
        [Configgable("", "Firstperson type", 0, "Defines whether you have to hold thirdperson key or if it is toggled.")] private static ConfigDropdown<ThirdPersonType> thirdpersontype = new ConfigDropdown<ThirdPersonType>((ThirdPersonType[])Enum.GetValues(typeof(ThirdPersonType)), null, 0);
        [Configgable("", "Sword Key", 0, "Key to use Sword.")] private static ConfigKeybind swordkey = new ConfigKeybind(KeyCode.Alpha4);
        /// <summary>
        /// Default 100, range 0 to 100.
        /// </summary>
        [Configgable("", "Streetcleaner sounds volume", 0, "Volume of the sounds the player streetcleaner makes.")] private static IntegerSlider soundslider = new IntegerSlider(100, 0, 100);
        /// <summary>
        /// A header row in the settings menu. It holds no value.
        /// </summary>
        [Configgable("", "Cosmetics", 0, "cosmetics")] static ConfigLabel coslabel = new ConfigLabel("-- Cosmetics --", 55f);
        /// <summary>
        /// Index 0 of the value-sorted CustomHat list is None, so None is the default.
        /// </summary>
        [Configgable("", "Hat", 0, "The hat the player model wears. Will default to current seasonal hat if set to None.")] static ConfigDropdown<CustomHat> hattype = new ConfigDropdown<CustomHat>((CustomHat[])Enum.GetValues(typeof(CustomHat)), null, 0);

        static bool canlmb = true; //ITS A BODGE
        static bool tutorialdone = false;
        static bool canplaytutorial = false;
        static float force = 100f;
        static float maxforce = 25f;

        private Texture v2tex;

        private Texture v2wingtex;
        //It is no longer an emptyplayer! Woah.
        public static PowerUpType currentpowerup = PowerUpType.None;
        public static bool IsPoweredUp = false;
        public static float PowerUpTime = 0;
        public static float insigniatimer = 0;
        public static float tptimer = 0;
        public static bool teleporting = false;
        /// <summary>
        /// Set to true by FixOverheal when a supercharge orb raises an FPS player's hp to 140.
        /// </summary>
        public static bool overhealed = false;
        /// <summary>
        /// Reloaded from the bundle's "debug" ConfigGrabber asset on each scene change that enables
        /// the mod, and forced to false otherwise. GetHats only logs when it is true.
        /// </summary>
        public static bool Debugging = false;
        /// <summary>
        /// Assigned in MakeStreetcleaner. GetHats reads it, so GetHats must run after that
        /// assignment.
        /// </summary>
        static GameObject head;
        static float flamethrowerheat = 0f;
        static bool overheated = false;

        static bool CanSetTimerToZero = false;
        static bool SpawnerArmEnabled = false;
        /// <summary>
        /// Streetcleaner component of the most recent model built by MakeStreetcleaner.
        /// </summary>
        static Streetcleaner sc;

        public GameObject debugmenu;

        /// <summary>
        /// Created and built in Awake. Settings show up only after that call.
        /// </summary>
        public static ConfigBuilder ConfigBuilder { get; private set; }
        public static void SendHudMessage(string msg, int delay, bool silent)
        {
            // Thin wrapper that passes empty strings for the receiver's other two text arguments.
            MonoSingleton<HudMessageReceiver>.Instance.SendHudMessage(msg, "", "", delay, silent);
        }
        /// <summary>
        /// WaitForCompletion blocks until the Addressables load finishes, so the caller gets the
        /// asset synchronously.
        /// </summary>
        public static Type Fetch<Type>(string name) => UnityEngine.AddressableAssets.Addressables.LoadAssetAsync<Type>(name).WaitForCompletion();
        /// <summary>
        /// With autofill true the name is treated as relative to the mod's bundle folder, so
        /// "mainmenu.png" becomes "assets/formods/streetcleanermod/mainmenu.png". Otherwise the
        /// name must already be a full asset path. Requires tcbundle to be loaded.
        /// </summary>
        public static Type FetchFromBundle<Type>(string name, bool autofill = false) where Type : UnityEngine.Object
        {
            if (autofill == false)
            { return tcbundle.LoadAsset<Type>(name); }
            else
            { return tcbundle.LoadAsset<Type>("assets/formods/streetcleanermod/" + name); }

        }
        /// <summary>
        /// Sets the object's layer and each child's layer, then recurses into each child. Every
        /// GameObject has a Transform, so the check passes for each child and the whole hierarchy
        /// is reached.
        /// </summary>
        public static void SetLayerRecursive(GameObject gobject, string layername)
        {
            gobject.layer = LayerMask.NameToLayer(layername);
            foreach (Transform transform in gobject.transform)
            {
                transform.gameObject.layer = LayerMask.NameToLayer(layername);
                Transform v = transform.GetComponentInChildren<Transform>();
                if (v != null) SetLayerRecursive(transform.gameObject, layername);
            }
        }
        //Finds a child from parent
        public static GameObject FindChild(Transform parent, String objPath)
        {
            // objPath may contain slashes to walk several levels. If no child matches, Find
            // returns null and reading .gameObject throws, so callers depend on the prefab having
            // every path they ask for.
            return parent.Find(objPath).gameObject;
        }
        //This function shakes the pos
        public Vector3 Shake(Vector3 originpos, Vector3 pos, float shakeamt)
        {
            // Adds a random offset of up to ±shakeamt on each axis to pos, then clamps each axis
            // to within 0.01 of originpos. For example, with origin (0,0,0) and shakeamt 0.5, a
            // raw result of (0.3,-0.2,0.05) becomes (0.01,-0.01,0.01). The jitter therefore never
            // exceeds 0.01 per axis, whatever shakeamt is.
            Vector3 end = pos + new Vector3(UnityEngine.Random.Range(-shakeamt, shakeamt), UnityEngine.Random.Range(-shakeamt, shakeamt), UnityEngine.Random.Range(-shakeamt, shakeamt));
            end = new Vector3(Mathf.Clamp(end.x, originpos.x - 0.01f, originpos.x + 0.01f), Mathf.Clamp(end.y, originpos.y - 0.01f, originpos.y + 0.01f), Mathf.Clamp(end.z, originpos.z - 0.01f, originpos.z + 0.01f));
            return end;
        }
        //Logs a message to the console! :DDD
        public static void Log(string log, int type = 1)
        {
            // Type 1 logs info, 2 a warning and 3 an error. Any other value logs nothing.
            if (type == 1)
            {
                Debug.Log(log);
            }
            else if (type == 2)
            {
                Debug.LogWarning(log);
            }
            else if (type == 3)
            {
                Debug.LogError(log);
            }
        }

        public static SaveSlotMenu.SlotData GetSlot(int slot)
        {
            // SavePath and ReadFile depend on GameProgressSaver.currentSlot, so the slot is
            // switched temporarily to read another slot's data and restored at the end.
            int slotNumber = GameProgressSaver.currentSlot;
            GameProgressSaver.currentSlot = slot;
            string savePath = GameProgressSaver.SavePath;
            // Yields null when the slot folder is missing or its general progress file is not
            // GameProgressMoneyAndGear. Only then are directory slot details read.
            SaveSlotMenu.SlotData data = !Directory.Exists(savePath) ? null : GameProgressSaver.ReadFile(GameProgressSaver.generalProgressPath) is GameProgressMoneyAndGear ? GameProgressSaver.GetDirectorySlotData(savePath) : null;
            // Never returns null. A missing or unreadable slot comes back as SlotData with exists
            // set to false.
            if (data == null)
            {
                data = new SaveSlotMenu.SlotData()
                {
                    exists = false,
                };
            }
            // Restores the slot the player actually selected. Without this, the read would
            // silently switch the active save.
            GameProgressSaver.currentSlot = slotNumber;
            return data;
        }

        public static bool IsPluginLoaded(string guid)
        {
            // A plugin counts as loaded only when the chainloader knows its GUID and has created
            // an instance for it.
            if (!Chainloader.PluginInfos.ContainsKey(guid))
                return false;
            return Chainloader.PluginInfos[guid].Instance != null;
        }

        public void Awake()
        {
            // Building the config first lets the Configgable fields load their saved values before
            // anything reads them.
            ConfigBuilder = new ConfigBuilder("nimbral.plysc", "Playable Streetcleaner");
            ConfigBuilder.Build();
            Log("Built Config ply-sc");
            //This is so much easier than having to embed...
            if (tcbundle == null)
            {
                // The bundle is a file named "plysc" in the same directory as the plugin DLL. The
                // null check stops a second load if Awake runs again.
                string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                tcbundle = AssetBundle.LoadFromFile(Path.Combine(path, "plysc"));
                Log("Got bundle " + tcbundle);
                // Logs every asset name in the bundle, which shows the exact paths FetchFromBundle
                // expects.
                for (int i = 0; tcbundle.GetAllAssetNames().Length > i; i++)
                {
                    Log(tcbundle.GetAllAssetNames()[i]);
                }
            }
            Log("Got bundle ply-sc");
            //The original streetcleaners
            streetcleaner = FetchFromBundle<GameObject>("assets/formods/streetcleanermod/streetcleaner.prefab");
            Log("Got streetcleaner ply-sc");
            // OnSceneChange runs on every active-scene switch and keeps tcenabled and Debugging up
            // to date.
            SceneManager.activeSceneChanged += OnSceneChange;
            Log("Added onscenechange ply-sc");
            //Hides itself so it doesnt show up in the bepinex menu :woah:
            if (gameObject != null && gameObject.hideFlags != HideFlags.HideAndDontSave)
            {
                gameObject.hideFlags = HideFlags.HideAndDontSave;
            }
            Log($"ply-sc loaded!");
        }

        public void Start()
        {
            // PatchAll scans this assembly for [HarmonyPatch] classes, which includes
            // PatchesToMakeTheModPlayable. From here on, the patched game methods route through
            // this code.
            Harmony har = new Harmony("nimbral.ply-sc");
            har.PatchAll();
            // Loads two V2 materials through Addressables and keeps the texture from each.
            v2tex = Fetch<Material>("Assets/Models/V1/V2.mat").GetTexture(1);
            v2wingtex = Fetch<Material>("Assets/Models/V1/V2Wing.mat").GetTexture(1);
        }
        void OnSceneChange(Scene before, Scene after)
        {
            // Enables the mod in any scene except the main menu. The main menu also enables it
            // when SceneHelper.CurrentScene is set.
            if (after.name != "Main Menu" || SceneHelper.CurrentScene != null)
            {
                tcenabled = true;
                candoshit = true;
                // Reads the debug flag from a bundle asset on each enabling scene change, so this
                // line needs tcbundle already loaded.
                Debugging = tcbundle.LoadAsset<ConfigGrabber>("debug").isDebugging;
            }
            else
            {
                tcenabled = false;
                Debugging = false;
            }
            // A scene name cannot equal both "Main Menu" and "Intro", so the name test passes for
            // every scene and cansendtomenu ends up equal to tcenabled.
            if (tcenabled && (SceneManager.GetActiveScene().name != "Main Menu" || SceneManager.GetActiveScene().name != "Intro"))
            {
                cansendtomenu = true;

            }
            else
            {
                cansendtomenu = false;
            }
        }

        public void FixedUpdate()
        {
        }
        public static GameObject MakeStreetcleaner(string name, int type)
        {
            // A new empty anchor is created on each call and parented to the player at local
            // height -1.5042. The model follows this anchor instead of the player's own origin.
            posandrot = new GameObject();
            Transform posandrottrans = posandrot.transform;
            posandrottrans.parent = MonoSingleton<NewMovement>.instance.transform;
            posandrottrans.transform.localPosition = new Vector3(0, -1.5042f, 0);
            posandrottrans.transform.localRotation = Quaternion.Euler(0, 0, 0);
            //All other values are based off of V1's values.
            GameObject sclemmysc = UnityEngine.Object.Instantiate(streetcleaner, posandrottrans.position, MonoSingleton<NewMovement>.instance.transform.rotation, MonoSingleton<NewMovement>.instance.transform);
            // PlayerSCID marks this instance as the player's model. SCDontAttackPatch, StopDeflect
            // and WalkFix check for it to leave it alone or suppress its AI.
            sclemmysc.AddComponent<PlayerSCID>();
            EnemyIdentifier scenemy = sclemmysc.GetComponent<EnemyIdentifier>();
            //Enemy identifier
            scenemy.ignorePlayer = true;
            scenemy.attackEnemies = false;
            // 1,000,000 health is copied into Machine as well, so both components agree and the
            // model does not die from stray damage.
            scenemy.health = 1000000;
            sclemmysc.GetComponent<Machine>().health = scenemy.health;
            sclemmysc.GetComponent<Machine>().noFallDamage = true;
            // Keeps the model glued to the anchor, which keeps it glued to the player.
            sclemmysc.GetComponent<CopyPositionAndRotation>().target = posandrottrans;
            scenemy.overrideFullName = name;
            // Moves the camera's default position to (2, 3, -3), offset from the player.
            MonoSingleton<CameraController>.instance.defaultPos = new Vector3(2f, 3f, -3f);
            //Hurtbox
            hurtbox = FindChild(sclemmysc.transform, "Fire/beamobj/Mindflayer Beam");
            hurtbox.AddComponent<PlayableStreetcleanerPatchID>();
            for (int i = 0; i < hurtbox.transform.childCount; i++)
            {
                if (hurtbox.transform.GetChild(i).name.Contains("Mindflayer Beam"))
                {
                    hurtbox.transform.GetChild(i).gameObject.AddComponent<PlayableStreetcleanerPatchID>();
                }
            }
            //Tool
            sword = FindChild(sclemmysc.transform, "flameboi2rig2/Armature/spine1/spine2/spine3/Sword");
            swordinhand = FindChild(sclemmysc.transform, "flameboi2rig2/Armature/spine1/spine2/spine3/clavicle.R/upperarm.R/lowerarm.R/hand.R/Sword");
            grenadeready = FindChild(sclemmysc.transform, "flameboi2rig2/Armature/spine1/spine2/spine3/Grenade");
            swordinhand.SetActive(false);
            hurtbox.SetActive(false);
            firepoint = FindChild(sclemmysc.transform, "Fire");
            // Creates an empty at local (0.5277, 1.0488, 2.269) under the player, ahead and to the
            // right. The "Fire" child copies its position and rotation, so flames come from there.
            GameObject firepointpos0 = new GameObject();
            Transform firepointpos = firepointpos0.transform;
            firepointpos.parent = MonoSingleton<NewMovement>.instance.transform;
            firepointpos.localPosition = new Vector3(0.5277f, 1.0488f, 2.269f);
            firepoint.GetComponent<CopyPositionAndRotation>().target = firepointpos;
            breathingnoises = FindChild(sclemmysc.transform, "flameboi2rig2/Armature/spine1/spine2/spine3/flamecanister/Particle System");
            flamethrowergrip = FindChild(sclemmysc.transform, "flameboi2rig2/Armature/flamethrowergrip");
            turretgun = FindChild(flamethrowergrip.transform, "TurretBot");
            head = FindChild(sclemmysc.transform, "flameboi2rig2/Armature/spine1/spine2/spine3/head");
            // Must come after head is assigned, because GetHats searches under head.
            GetHats();
            // Removes the previous divine model so repeated builds do not pile up copies.
            if (streetcleanerdivine != null)
            {
                Destroy(streetcleanerdivine);
            }
            streetcleanerdivine = Instantiate(FetchFromBundle<GameObject>("assets/formods/streetcleanermod/streetcleanerdivine.prefab"), posandrottrans.position, MonoSingleton<NewMovement>.instance.transform.rotation, MonoSingleton<NewMovement>.instance.transform);
            streetcleanerdivine.transform.localPosition = Vector3.zero;
            streetcleanerdivine.transform.localRotation = Quaternion.identity;
            divinebreathing = FindChild(streetcleanerdivine.transform, "flameboi2rig2/Armature/spine1/spine2/spine3/flamecanister/Particle System");
            // Copies only the anchor's position. Rotation comes from being a child of the player.
            CopyPositionAndRotation streetcleanerdivinecopy = streetcleanerdivine.AddComponent<CopyPositionAndRotation>();
            streetcleanerdivinecopy.copyPosition = true;
            streetcleanerdivinecopy.copyRotation = false;
            streetcleanerdivinecopy.target = posandrottrans;
            sc = sclemmysc.GetComponent<Streetcleaner>();
            streetcleanerdivine.SetActive(false);
            // The teleport marker is kept across rebuilds and only created when missing.
            if (tpmarker == null)
            {
                tpmarker = UnityEngine.Object.Instantiate(FetchFromBundle<GameObject>("assets/formods/streetcleanermod/tpmarker.prefab"));
            }
            tpmarker.SetActive(false);
            return sclemmysc;
        }
        public static void GetHats()
        {
            if (Debugging)
            {
                UnityEngine.Debug.Log("getting hats");
            }
            // Reallocates the array on each call and sizes it to the number of children under
            // "Custom hats". If the head has no such child, Find returns null and this line
            // throws.
            hats = new GameObject[head.transform.Find("Custom hats").childCount];
            for (int i = 0; i < head.transform.Find("Custom hats").childCount; i++)
            {
                if (Debugging)
                {
                    UnityEngine.Debug.Log("try get hat " + head.transform.Find("Custom hats").GetChild(i).gameObject.ToString());
                }
                hats[i] = head.transform.Find("Custom hats").GetChild(i).gameObject;

                if (Debugging)
                {
                    UnityEngine.Debug.Log("got hat " + head.transform.Find("Custom hats").GetChild(i).gameObject.ToString());
                }


            }
        }
        //Resets all values back to before the V1 became a reviewer
        public static void ResetPlayer()
        {
            if (tcenabled)
            {
                // Both models are destroyed only when both exist. If either is null, neither is
                // destroyed here.
                if (streetcleanerdivine != null && streetcleanerlocal != null)
                {
                    Destroy(streetcleanerdivine);
                    Destroy(streetcleanerlocal);
                }
                // Clears the power-up time and both ping flags before the rebuild.
                PowerUpTime = 0;
                canping = false;
                canping2 = false;

                // A dead player gets no new model. streetcleanerlocal keeps whatever it held
                // before.
                if (!MonoSingleton<NewMovement>.instance.dead)
                {
                    streetcleanerlocal = MakeStreetcleaner("Player Streetcleaner", 1);
                }
            }
            else
            {
                Log(
                    "You cannot reset the player as V1! \n If you are confused and attempting to reset the player with the mod enabled due to the streetcleaner not spawning, \n <color=green>Go into your save slots and check if you are on Slot PLY-SC</color>",
                    3);
                SendHudMessage(
                    "You cannot reset the player as V1! \n If you are confused and attempting to reset the player with the mod enabled due to the streetcleaner not spawning, \n <color=green>Go into your save slots and check if you are on Slot PLY-SC</color>",
                    0, false);
            }
        }

        /// <summary>
        /// Values start at 1, so the enum has no zero member. The settings dropdown selects by list
        /// position.
        /// </summary>
        public enum ThirdPersonType
        {
            //Toggles when the key is pressed
            Toggle = 1,
            //While the key is held it will be true, otherwise false
            Hold = 2
        }

        public enum CustomHat
        {
            None = 0,
            Plushy = 1,
            Proot = 2,
        }

        /// <summary>
        /// PatchAll in Start applies every method here. Most prefixes return false to skip the
        /// game's method while the mod handles the case, and true to let the original run.
        /// </summary>
        [HarmonyPatch]
        public class PatchesToMakeTheModPlayable
        {
            [HarmonyPatch(typeof(GameConsole.Console), "Awake"), HarmonyPostfix]
            public static void RegisterCommands(GameConsole.Console __instance)
            {
                // Runs after each console Awake and registers four commands on that console
                // instance.
                __instance.RegisterCommand(new PlayableStreetcleaner.ResetPlayer());
                __instance.RegisterCommand(new GiveDivine());
                __instance.RegisterCommand(new GiveSentry());
                __instance.RegisterCommand(new DebugLog());
            }
            //Main menu stuff here
            [HarmonyPatch(typeof(OptionsMenuToManager), "Start")]
            [HarmonyPostfix]
            public static void ChangeMenuTitle(OptionsMenuToManager __instance)
            {
                // Only the options manager that has a "Main Menu (1)" child is changed. Others
                // return early.
                Transform menuobj = __instance.transform.Find("Main Menu (1)");
                if (menuobj == null)
                {
                    return;
                }
                if (tcenabled)
                {
                    // Clones the first menu child as a sibling, gives the clone the bundle's
                    // "mainmenu.png" sprite, then hides the original so only the clone shows in
                    // its place.
                    GameObject obj = menuobj.GetChild(0).gameObject;

                    GameObject newbrick = Instantiate(obj, obj.transform.parent);
                    newbrick.GetComponent<Image>().sprite = FetchFromBundle<Sprite>("mainmenu.png", true);

                    obj.SetActive(false);
                }
            }
            //Dont recognize EMPTYPLAYERID streetcleaner as enemy
            [HarmonyPatch(typeof(EnemyIdentifier), "Start")]
            [HarmonyPrefix]
            public static void SCDontAttackPatch(EnemyIdentifier __instance)
            {
                // Runs before EnemyIdentifier.Start. Enemy streetcleaners without the PlayerSCID
                // marker are set to attack enemies and to prioritise them unless attacked. The
                // player's model is excluded. LimitBeamRange undoes this for any streetcleaner the
                // player burns.
                if (__instance.enemyType == EnemyType.Streetcleaner && tcenabled && __instance.gameObject.GetComponent<PlayerSCID>() == null)
                {
                    //prioritize enemies unless attacked
                    __instance.prioritizeEnemiesUnlessAttacked = true;
                    //allow sc's to attack enemies
                    __instance.attackEnemies = true;
                }

            }
            //Dont deflect? I guess?
            [HarmonyPatch(typeof(BulletCheck), "OnTriggerEnter")]
            [HarmonyPrefix]
            public static bool StopDeflect(BulletCheck __instance)
            {
                // Skipping BulletCheck.OnTriggerEnter for any BulletCheck under the player model
                // stops the model from reacting to projectiles.
                if (__instance.GetComponentInParent<PlayerSCID>())
                {
                    return false;
                }
                return true;
            }
            //Dont walk?
            [HarmonyPatch(typeof(Streetcleaner), "Update")]
            [HarmonyPrefix]
            public static bool WalkFix(Streetcleaner __instance)
            {
                // Skipping Streetcleaner.Update entirely for the player model stops its own AI, so
                // its motion comes only from the anchor it copies.
                if (__instance.GetComponent<PlayerSCID>())
                {
                    return false;
                }
                return true;
            }
            //beam hurting player patch
            [HarmonyPatch(typeof(ContinuousBeam), "Update")]
            [HarmonyPrefix]
            public static bool LimitBeamRange(ContinuousBeam __instance)
            {
                // Replaces ContinuousBeam.Update only for beams tagged by MakeStreetcleaner. The
                // line is drawn to the first environment hit, or 999 units ahead when nothing is
                // hit.
                if (__instance.GetComponent<PlayableStreetcleanerPatchID>() != null)
                {
                    Vector3 point;
                    RaycastHit impactinfo;
                    if (Physics.Raycast(__instance.transform.position, __instance.transform.forward, out impactinfo, Mathf.Infinity, __instance.environmentMask))
                    {
                        point = impactinfo.point;
                    }
                    else
                    {
                        point = __instance.transform.position + __instance.transform.forward * 999;
                    }
                    __instance.lr.SetPosition(0, __instance.transform.position);
                    __instance.lr.SetPosition(1, point);
                    if (__instance.impactEffect)
                    {
                        __instance.impactEffect.transform.position = point;
                    }
                    // The damage sweep starts one beamWidth ahead. Its length is the distance to
                    // the hit point, clamped to the range beamWidth to 15, minus beamWidth. With
                    // beamWidth 1 and a wall at 40, the clamp gives 15 and the cast covers 14,
                    // reaching 15 units out. A wall at 0.5 gives a zero-length cast.
                    RaycastHit[] hits = Physics.SphereCastAll(__instance.transform.position + __instance.transform.forward * __instance.beamWidth, __instance.beamWidth, __instance.transform.forward, Mathf.Clamp(Vector3.Distance(__instance.transform.position, point), __instance.beamWidth, 15) - __instance.beamWidth, __instance.hitMask);
                    if (hits != null && hits.Length != 0)
                    {
                        for (int j = 0; j < hits.Length; j++)
                        {
                            // The player is hurt at most once per 0.5 seconds, and only when no
                            // environment collider lies between the beam origin and the hit point.
                            if (__instance.canHitPlayer && __instance.playerCooldown <= 0f && hits[j].collider.gameObject.CompareTag("Player"))
                            {
                                __instance.playerCooldown = 0.5f;
                                if (!Physics.Raycast(__instance.transform.position, hits[j].point - __instance.transform.position, hits[j].distance, __instance.environmentMask))
                                {
                                    MonoSingleton<NewMovement>.Instance.GetHurt(Mathf.RoundToInt(__instance.damage), true, 1f, false, false, 1f, true);
                                }
                            }
                            else if (hits[j].transform.gameObject.layer == 10 || hits[j].transform.gameObject.layer == 11)
                            {
                                if (__instance.canHitEnemy)
                                {
                                    EnemyIdentifierIdentifier enemyIdentifierIdentifier = hits[j].transform.GetComponent<EnemyIdentifierIdentifier>();
                                    if (enemyIdentifierIdentifier && enemyIdentifierIdentifier.eid && (!__instance.enemy || (enemyIdentifierIdentifier.eid.enemyType != __instance.safeEnemyType && !EnemyIdentifier.CheckHurtException(__instance.safeEnemyType, enemyIdentifierIdentifier.eid.enemyType, __instance.target))))
                                    {
                                        EnemyIdentifier eid = enemyIdentifierIdentifier.eid;
                                        bool alreadyHitThisCol = false;
                                        // hitEnemies and enemyCooldowns are parallel lists that
                                        // share an index. Each enemy is damaged at most once per
                                        // 0.5 seconds and is appended on its first hit.
                                        if (__instance.hitEnemies.Contains(eid))
                                        {
                                            alreadyHitThisCol = true;
                                        }
                                        if (!alreadyHitThisCol || __instance.enemyCooldowns[__instance.hitEnemies.IndexOf(eid)] <= 0f)
                                        {
                                            if (!alreadyHitThisCol)
                                            {
                                                __instance.hitEnemies.Add(eid);
                                                __instance.enemyCooldowns.Add(0.5f);
                                            }
                                            else
                                            {
                                                __instance.enemyCooldowns[__instance.hitEnemies.IndexOf(eid)] = 0.5f;
                                            }
                                            eid.hitter = "FlameThrower";
                                            // Enemies take one tenth of the beam's damage per
                                            // tick, so a damage of 20 deals 2.
                                            eid.DeliverDamage(hits[j].transform.gameObject, Vector3.zero, hits[j].point, __instance.damage / 10f, true, 0f, null, false, false);
                                            if (!eid.dead)
                                            {
                                                // Health is read after DeliverDamage. If what
                                                // remains is at most one more tick, "FRIED TO DEATH"
                                                // is awarded for 100 points; otherwise a 5-point
                                                // fried bonus is given.
                                                if (eid.health <= __instance.damage / 10f)
                                                {
                                                    MonoSingleton<StyleHUD>.instance.AddPoints(100, "ultrakill.fried", null, eid, 1, "<color=orange>", " TO DEATH</color>");
                                                }
                                                else
                                                {
                                                    MonoSingleton<StyleHUD>.instance.AddPoints(5, "ultrakill.fried", null, eid, 1, "", "");
                                                }
                                                // Burning an enemy streetcleaner makes it hostile to
                                                // the player again and stops it attacking enemies,
                                                // reversing SCDontAttackPatch.
                                                if (eid.enemyType == EnemyType.Streetcleaner)
                                                {
                                                    MonoSingleton<StyleHUD>.instance.AddPoints(0, "ultrakill.disrespect", null, eid, 1, "<color=red>", "</color>");
                                                    eid.attackEnemies = false;
                                                    eid.ignorePlayer = false;
                                                }
                                            }
                                            // Burn(10) is applied only when the enemy has a
                                            // Flammable that is not restricted to the player.
                                            Flammable component = eid.GetComponent<Flammable>();
                                            if (component != null && !component.playerOnly)
                                            {
                                                component.Burn(10f);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (hits[j].transform.gameObject.layer == 8 || hits[j].transform.gameObject.layer == 24)
                            {
                                Flammable itemflammable = null;
                                if (hits[j].transform.gameObject.TryGetComponent<Flammable>(out itemflammable))
                                {
                                    itemflammable.Burn(1f);
                                }

                                Bleeder item;
                                if (hits[j].transform.gameObject.TryGetComponent<Bleeder>(out item))
                                {
                                    item.GetHit(hits[j].point, GoreType.Small);
                                }
                            }
                        }
                    }
                    // Both cooldowns count down by real frame time toward zero, so they tick even
                    // while the beam hits nothing.
                    if (__instance.playerCooldown > 0f)
                    {
                        __instance.playerCooldown = Mathf.MoveTowards(__instance.playerCooldown, 0f, Time.deltaTime);
                    }
                    if (__instance.enemyCooldowns.Count > 0)
                    {
                        for (int i = 0; i < __instance.enemyCooldowns.Count; i++)
                        {
                            __instance.enemyCooldowns[i] = Mathf.MoveTowards(__instance.enemyCooldowns[i], 0f, Time.deltaTime);
                        }
                    }
                    // Returning false means the original Update never runs for tagged beams, so
                    // this is their only damage logic.
                    return false;
                }
                return true;
            }
            //Explosion resistance...
            [HarmonyPatch(typeof(Explosion), "Collide")]
            [HarmonyPrefix]
            public static bool ExplosionResistance(Explosion __instance, Collider other)
            {
                // While the mod is on, Explosion.Collide is fully replaced. It handles the player,
                // enemies, breakables, bleeders, glass, flammables, rigidbody pushes and
                // projectile redirection. The main change is halved player damage.
                if (tcenabled)
                {
                    
                        Vector3 position = other.transform.position;
                        Vector3 direction = (position - __instance.transform.position).normalized;
                        float dist = Vector3.Distance(position, __instance.transform.position);
                        Vector3 castOrigin = __instance.transform.position - direction * 0.01f;
                        float castDistance = Vector3.Distance(castOrigin, position);
                        int colliderInstanceID = other.GetInstanceID();
                        // hitColliders stores instance IDs, so each collider is processed at most
                        // once per explosion.
                        if (!__instance.hitColliders.Contains(colliderInstanceID))
                        {
                            if (!__instance.hasHitPlayer && other.gameObject.CompareTag("Player"))
                            {
                                if (Physics.Raycast(castOrigin, direction, out RaycastHit cast, castDistance, 2048, QueryTriggerInteraction.Ignore))
                                {
                                }
                                if (__instance.enemy && Physics.Raycast(position, -direction, dist - 0.1f, __instance.lmask, QueryTriggerInteraction.Ignore))
                                {
                                }
                                // hasHitPlayer makes sure the player is handled only once per
                                // explosion, even when touching several colliders.
                                __instance.hasHitPlayer = true;
                                __instance.hitColliders.Add(colliderInstanceID);
                                if (__instance.canHit != AffectedSubjects.EnemiesOnly)
                                {
                                    if (MonoSingleton<PlayerTracker>.Instance.playerType == PlayerType.Platformer && __instance.damage > 0)
                                    {
                                        MonoSingleton<PlatformerMovement>.Instance.Burn(false);
                                    }
                                    if (!MonoSingleton<NewMovement>.Instance.exploded && (MonoSingleton<NewMovement>.Instance.safeExplosionLaunchCooldown <= 0f || __instance.damage > 0))
                                    {
                                        // A harmless rocket explosion weakens with each rocket
                                        // jump: 100/((jumps+3)/3). With 0 jumps this is 100, with
                                        // 3 jumps 50 and with 6 jumps about 33. Any other
                                        // explosion launches with 200.
                                        int launchStrength = 200;
                                        if (__instance.rocketExplosion && __instance.damage == 0)
                                        {
                                            launchStrength = Mathf.RoundToInt(100f / ((MonoSingleton<NewMovement>.Instance.rocketJumps + 3) / 3f));
                                            MonoSingleton<NewMovement>.Instance.rocketJumps++;
                                        }
                                        // When the explosion is within 0.25 units horizontally
                                        // (directly above or below), the player is launched from
                                        // their own position; otherwise from the explosion centre.
                                        // An ultrabooster closer than 12 units launches twice.
                                        if (Mathf.Abs(__instance.transform.position.x - position.x) < 0.25f && Mathf.Abs(__instance.transform.position.z - position.z) < 0.25f)
                                        {
                                            MonoSingleton<NewMovement>.Instance.LaunchFromPoint(position, launchStrength, __instance.maxSize);
                                            if (__instance.ultrabooster && dist < 12f)
                                            {
                                                MonoSingleton<NewMovement>.Instance.LaunchFromPoint(position, launchStrength, __instance.maxSize);
                                            }
                                        }
                                        else
                                        {
                                            MonoSingleton<NewMovement>.Instance.LaunchFromPoint(__instance.transform.position, launchStrength, __instance.maxSize);
                                            if (__instance.ultrabooster && dist < 12f)
                                            {
                                                MonoSingleton<NewMovement>.Instance.LaunchFromPoint(__instance.transform.position, launchStrength, __instance.maxSize);
                                            }
                                        }
                                        // Zero-damage explosions start a 0.5-second cooldown.
                                        // Further safe explosions cannot relaunch until it
                                        // expires, while damaging ones still can.
                                        if (__instance.damage <= 0)
                                        {
                                            MonoSingleton<NewMovement>.Instance.safeExplosionLaunchCooldown = 0.5f;
                                        }
                                    }
                                    if (__instance.damage > 0)
                                    {
                                        // An ultrabooster hits for 35 within 3 units, otherwise
                                        // 50. playerDamageOverride wins when it is 0 or more, then
                                        // the result is halved and truncated. An override of 35
                                        // gives 17, and a plain 50 gives 25.
                                        int playerDamage = __instance.damage;
                                        if (__instance.ultrabooster)
                                        {
                                            playerDamage = ((dist < 3f) ? 35 : 50);
                                        }
                                        playerDamage = __instance.playerDamageOverride >= 0 ? __instance.playerDamageOverride : playerDamage;
                                        playerDamage = (int)(playerDamage / 2f); //less damage
                                        MonoSingleton<NewMovement>.Instance.GetHurt(playerDamage, true, __instance.enemy ? 1f : 0f, true, false, 1f, false);
                                    }
                                }
                            }
                            else if ((other.gameObject.layer == 10 || other.gameObject.layer == 11) && __instance.canHit != AffectedSubjects.PlayerOnly)
                            {
                                EnemyIdentifierIdentifier enemyIdentifierIdentifier = other.GetComponentInParent<EnemyIdentifierIdentifier>();
                                if (enemyIdentifierIdentifier != null && enemyIdentifierIdentifier.eid != null)
                                {
                                    if (!enemyIdentifierIdentifier.eid.dead && enemyIdentifierIdentifier.eid.TryGetComponent<Collider>(out Collider collider))
                                    {
                                        int instanceID = collider.GetInstanceID();
                                        // Deduplicates on the enemy's own collider, not the limb
                                        // hit, so one enemy is damaged once per explosion however
                                        // many limbs overlap.
                                        if (__instance.hitColliders.Add(instanceID))
                                        {
                                            // Idols take a flat 1 damage, and only with a clear
                                            // environment line. MaliciousFace gets only an
                                            // ineffective sound. Enemy explosions skip HideousMass
                                            // and Sisyphus, and types in toIgnore are always
                                            // skipped.
                                            if (enemyIdentifierIdentifier.eid.enemyType == EnemyType.Idol)
                                            {
                                                if (!Physics.Linecast(__instance.transform.position, collider.bounds.center, LayerMaskDefaults.Get(LMD.Environment)))
                                                {
                                                    enemyIdentifierIdentifier.eid.hitter = __instance.hitterWeapon;
                                                    enemyIdentifierIdentifier.eid.DeliverDamage(other.gameObject, Vector3.zero, position, 1f, false, 0f, __instance.sourceWeapon, false, false);
                                                }
                                            }
                                            else if (enemyIdentifierIdentifier.eid.enemyType == EnemyType.MaliciousFace)
                                            {
                                                UnityEngine.Object.Instantiate<GameObject>(MonoSingleton<DefaultReferenceManager>.Instance.ineffectiveSound, position, Quaternion.identity);
                                            }
                                            else if ((!__instance.enemy || (enemyIdentifierIdentifier.eid.enemyType != EnemyType.HideousMass && enemyIdentifierIdentifier.eid.enemyType != EnemyType.Sisyphus)) && !__instance.toIgnore.Contains(enemyIdentifierIdentifier.eid.enemyType))
                                            {
                                                if (enemyIdentifierIdentifier.eid.enemyType == EnemyType.Gutterman && __instance.hitterWeapon == "heavypunch")
                                                {
                                                    enemyIdentifierIdentifier.eid.hitter = "heavypunch";
                                                }
                                                else
                                                {
                                                    enemyIdentifierIdentifier.eid.hitter = (__instance.friendlyFire ? "ffexplosion" : (__instance.enemy ? "enemy" : "explosion"));
                                                }
                                                if (!enemyIdentifierIdentifier.eid.hitterWeapons.Contains(__instance.hitterWeapon))
                                                {
                                                    enemyIdentifierIdentifier.eid.hitterWeapons.Add(__instance.hitterWeapon);
                                                }
                                                // Knockback is pushed upward. A direction y of 0.5
                                                // or less gains 0.5, and one below 1 becomes 1. A
                                                // direction of (0.8, 0.2, 0.56) becomes (0.8, 0.7,
                                                // 0.56) before being multiplied by 50000. Harmless
                                                // explosions give drones no knockback.
                                                Vector3 knockback = direction;
                                                if (enemyIdentifierIdentifier.eid.enemyType == EnemyType.Drone && __instance.damage == 0)
                                                {
                                                    knockback = Vector3.zero;
                                                }
                                                else if (knockback.y <= 0.5f)
                                                {
                                                    knockback = new Vector3(knockback.x, knockback.y + 0.5f, knockback.z);
                                                }
                                                else if (knockback.y < 1f)
                                                {
                                                    knockback = new Vector3(knockback.x, 1f, knockback.z);
                                                }
                                                // Enemies take damage/10 times
                                                // enemyDamageMultiplier. A rocket against a Cerberus
                                                // deals 1.5 times that, so damage 35 with multiplier
                                                // 1 gives 3.5, or 5.25 on a Cerberus.
                                                float enemyDamage = __instance.damage / 10f * __instance.enemyDamageMultiplier;
                                                if (__instance.rocketExplosion && enemyIdentifierIdentifier.eid.enemyType == EnemyType.Cerberus)
                                                {
                                                    enemyDamage *= 1.5f;
                                                }
                                                Zombie zombie;
                                                // A grounded Soldier with a zp at difficulty 2 or
                                                // higher blocks the blast, unless it is unblockable
                                                // or enemies are blinded. Every other case takes
                                                // full damage, plus the electricity attribute and an
                                                // ignite burn of damage/10 when set.
                                                if (enemyIdentifierIdentifier.eid.enemyType != EnemyType.Soldier || __instance.unblockable || BlindEnemies.Blind || !enemyIdentifierIdentifier.eid.TryGetComponent<Zombie>(out zombie) || !zombie.grounded || !(zombie.zp != null) || zombie.zp.difficulty < 2)
                                                {
                                                    if (__instance.electric)
                                                    {
                                                        enemyIdentifierIdentifier.eid.hitterAttributes.Add(HitterAttribute.Electricity);
                                                    }
                                                    enemyIdentifierIdentifier.eid.DeliverDamage(enemyIdentifierIdentifier.gameObject, knockback * 50000f, position, enemyDamage, false, 0f, __instance.sourceWeapon, false, false);
                                                    if (__instance.ignite)
                                                    {
                                                        Flammable childFlammable = enemyIdentifierIdentifier.eid.GetComponentInChildren<Flammable>();
                                                        if (childFlammable != null)
                                                        {
                                                            childFlammable.Burn(__instance.damage / 10, false);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // A blocked hit is marked "blocked". It deals a
                                                    // quarter of the damage only at difficulty 3 or
                                                    // lower, or when electric, and the soldier always
                                                    // plays its block.
                                                    enemyIdentifierIdentifier.eid.hitter = "blocked";
                                                    if (zombie.zp.difficulty <= 3 || __instance.electric)
                                                    {
                                                        if (__instance.electric)
                                                        {
                                                            enemyIdentifierIdentifier.eid.hitterAttributes.Add(HitterAttribute.Electricity);
                                                        }
                                                        enemyIdentifierIdentifier.eid.DeliverDamage(other.gameObject, Vector3.zero, position, enemyDamage * 0.25f, false, 0f, __instance.sourceWeapon, false, false);
                                                    }
                                                    zombie.zp.Block(__instance.transform.position);
                                                }
                                            }
                                        }
                                    }
                                    else if (enemyIdentifierIdentifier.eid.dead)
                                    {
                                        __instance.hitColliders.Add(colliderInstanceID);
                                        enemyIdentifierIdentifier.eid.hitter = (__instance.enemy ? "enemy" : "explosion");
                                        enemyIdentifierIdentifier.eid.DeliverDamage(other.gameObject, direction * 5000f, position, __instance.damage / 10f * __instance.enemyDamageMultiplier, false, 0f, __instance.sourceWeapon, false, false);
                                        Flammable component;
                                        if (__instance.ignite && enemyIdentifierIdentifier.TryGetComponent<Flammable>(out component))
                                        {
                                            Flammable childFlammable = enemyIdentifierIdentifier.eid.GetComponentInChildren<Flammable>();
                                            if (childFlammable != null)
                                            {
                                                childFlammable.Burn(__instance.damage / 10, false);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Breakables that are unbreakable, precision-only, or player-only
                                // when hit by an enemy explosion are skipped.
                                // accurateExplosionsOnly ones break only when a ray from just
                                // outside their closest point back to the centre meets nothing on
                                // lmask.
                                Breakable breakable;
                                if (other.TryGetComponent<Breakable>(out breakable) && !breakable.unbreakable && !breakable.precisionOnly && (!breakable.playerOnly || !__instance.enemy))
                                {
                                    if (!breakable.accurateExplosionsOnly)
                                    {
                                        breakable.Break();
                                    }
                                    else
                                    {
                                        Vector3 closestPoint = other.ClosestPoint(__instance.transform.position);
                                        if (!Physics.Raycast(closestPoint + (closestPoint - __instance.transform.position).normalized * 0.001f, __instance.transform.position - closestPoint, Vector3.Distance(__instance.transform.position, closestPoint), __instance.lmask, QueryTriggerInteraction.Ignore))
                                        {
                                            breakable.Break();
                                        }
                                    }
                                }
                                else
                                {
                                    Bleeder bleeder;
                                    if (other.TryGetComponent<Bleeder>(out bleeder))
                                    {
                                        bool skip = false;
                                        // A Bleeder is skipped when any of its ignoreTypes also
                                        // appears in toIgnore. Both loops break at the first
                                        // match.
                                        if (__instance.toIgnore.Count > 0 && bleeder.ignoreTypes.Length != 0)
                                        {
                                            foreach (EnemyType enemyType in bleeder.ignoreTypes)
                                            {
                                                for (int j = 0; j < __instance.toIgnore.Count; j++)
                                                {
                                                    if (enemyType == __instance.toIgnore[j])
                                                    {
                                                        skip = true;
                                                        break;
                                                    }
                                                }
                                                if (skip)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                        if (!skip)
                                        {
                                            bleeder.GetHit(position, GoreType.Head, false);
                                        }
                                    }
                                    else
                                    {
                                        Glass glass;
                                        if (other.TryGetComponent<Glass>(out glass))
                                        {
                                            glass.Shatter();
                                        }
                                        else
                                        {
                                            Flammable flammable;
                                            // A Flammable burns for 4 only when the explosion
                                            // ignites and the target's playerOnly or enemyOnly
                                            // restriction matches the explosion's side.
                                            if (__instance.ignite && other.TryGetComponent<Flammable>(out flammable) && ((!__instance.enemy || !flammable.playerOnly) && (__instance.enemy || !flammable.enemyOnly)))
                                            {
                                                flammable.Burn(4f, false);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Anything but the FPS player is pushed. Force is direction times max(5 -
                        // dist, 0), with x and z scaled by 7500. At 2 units this is 3 units along
                        // the direction, times 7500 horizontally. A body with gravity always gets
                        // y set to 18750, even beyond 5 units.
                        if (!other.gameObject.CompareTag("Player") || MonoSingleton<PlayerTracker>.Instance.playerType == PlayerType.Platformer)
                        {
                            Rigidbody body = other.GetComponent<Rigidbody>();
                            bool isProjectile = other.gameObject.layer == 14;
                            if (body && (!isProjectile || body.useGravity) && !other.gameObject.CompareTag("IgnorePushes"))
                            {
                                __instance.hitColliders.Add(colliderInstanceID);
                                Vector3 pushForce = direction * Mathf.Max(5f - dist, 0f);
                                pushForce = Vector3.Scale(pushForce, new Vector3(7500f, 1f, 7500f));
                                if (body.useGravity)
                                {
                                    pushForce = new Vector3(pushForce.x, 18750f, pushForce.z);
                                }
                                // Pushes on layers 27 and 9 are capped at magnitude 5000. The
                                // platformer player's own body gets 30 times the force.
                                if (other.gameObject.layer == 27 || other.gameObject.layer == 9)
                                {
                                    pushForce = Vector3.ClampMagnitude(pushForce, 5000f);
                                }
                                if (MonoSingleton<PlayerTracker>.Instance.playerType == PlayerType.Platformer && other.gameObject == MonoSingleton<PlatformerMovement>.Instance.gameObject)
                                {
                                    pushForce *= 30f;
                                }
                                body.AddForce(pushForce);
                            }
                            // Layer-14 projectiles are redirected away from the blast and made
                            // friendly, losing homing and target, with a minimum speed of 65.
                            // Thrown swords are only flagged as deflected.
                            if (isProjectile)
                            {
                                ThrownSword thrownSword = other.GetComponent<ThrownSword>();
                                Projectile projectile = other.GetComponent<Projectile>();
                                if (thrownSword != null)
                                {
                                    thrownSword.deflected = true;
                                }
                                if (projectile != null && !projectile.ignoreExplosions)
                                {
                                    projectile.homingType = HomingType.None;
                                    other.transform.LookAt(position + direction);
                                    projectile.friendly = true;
                                    projectile.target = null;
                                    projectile.turnSpeed = 0f;
                                    projectile.speed = Mathf.Max(projectile.speed, 65f);
                                }
                            }
                        }
                        // Always skips the original while enabled, even when nothing above
                        // matched.
                        return false;
                    
                }
                else
                {
                    return true;
                }
            }
            //Patch to make grapple point magically remove itself if the grappling arm no longer exists
            [HarmonyPatch(typeof(CopyPositionAndRotation), "LateUpdate")]
            [HarmonyPrefix]
            public static void RemoveGrapplePointIfNoSword(CopyPositionAndRotation __instance)
            {
                // Applies only to copiers tagged by this mod. Once the followed target is gone,
                // the copier's own object is destroyed. Destroy takes effect after the frame's
                // updates.
                if (__instance.GetComponent<PlayableStreetcleanerPatchID>() != null)
                {

                    if (__instance.target == null)
                    {
                        Destroy(__instance.gameObject);

                    }
                }
            }
            //Drops power ups from killed enemies
            [HarmonyPatch(typeof(EnemyIdentifier), "Death", new Type[] { typeof(bool) })]
            [HarmonyPrefix]
            public static void SpawnPowerup(EnemyIdentifier __instance)
            {
                // Running before Death and only when the enemy is not yet dead limits the drop
                // roll to once per kill.
                if (!__instance.dead && tcenabled)
                {
                    if (__instance.enemyType == EnemyType.Turret)
                    {
                        // Range(0, 6) returns 0 to 5, so a turret drops a sentry pickup one time
                        // in six.
                        int roll = UnityEngine.Random.Range(0, 6);
                        if (roll == 1)
                        {
                            GameObject pickup = Instantiate(FetchFromBundle<GameObject>("powerups/sentrygunpickup.prefab", true), __instance.transform.position, Quaternion.identity);
                            PowerUp powerup = pickup.AddComponent<PowerUp>();
                            powerup.type = PowerUpType.Sentry;
                            // The pickup follows the turret's weak point and targets the neck bone
                            // for removal instead of destroying the whole turret.
                            powerup.position = __instance.weakPoint.transform;
                            powerup.toDestroy = FindChild(__instance.transform, "TurretBot/Armature/Root/Pelvis/Spine_01/Spine_02/Torso/Neck").transform;
                            powerup.DestroyCompletely = false;
                        }
                    }
                    if (__instance.enemyType == EnemyType.Virtue)
                    {
                        // Range(0, 21) returns 0 to 20, so a Virtue drops the divine pickup one
                        // time in twenty-one.
                        int roll2 = UnityEngine.Random.Range(0, 21);
                        if (roll2 == 1)
                        {
                            GameObject pickup2 = Instantiate(FetchFromBundle<GameObject>("powerups/fadinglight.prefab", true), __instance.transform.position, Quaternion.identity);
                            PowerUp powerup2 = pickup2.AddComponent<PowerUp>();
                            powerup2.type = PowerUpType.Divine;
                            powerup2.DestroyCompletely = false;
                        }
                    }
                }
            }
            [HarmonyPatch(typeof(SaveSlotMenu), "OnEnable")]
            [HarmonyPostfix]
            private static void GabeSlotMaker(SaveSlotMenu __instance)
            {
                // The label check keeps an extra row from being added each time the menu is
                // re-enabled.
                bool fail = false;
                for (int i = 0; i < __instance.slots.Length; i++)
                {
                    if (__instance.slots[i].slotNumberLabel.text == "Slot PLY-SC")
                    {
                        fail = true;
                    }
                }
                if (!fail)
                {
                    // Clones the template row and gives it a fixed slot index. GetSlot reads that
                    // slot's data without changing the selected slot.
                    SlotRowPanel newRow = Instantiate(__instance.templateRow, __instance.templateRow.transform.parent);
                    newRow.slotIndex = 888139043;
                    newRow.gameObject.SetActive(true);
                    __instance.UpdateSlotState(newRow, GetSlot(newRow.slotIndex));
                    // The listeners capture newRow, so select and clear act on the fixed index
                    // through the menu's own methods.
                    newRow.selectButton.onClick.AddListener(delegate
                    {
                        __instance.SelectSlot(newRow.slotIndex);
                    });
                    newRow.deleteButton.onClick.AddListener(delegate
                    {
                        __instance.ClearSlot(newRow.slotIndex);
                    });
                    newRow.slotNumberLabel.color = Color.yellow;
                    newRow.slotNumberLabel.text = "Slot PLY-SC";
                    // Appending the row to the slots array lets the menu's own loops include it on
                    // later updates.
                    List<SlotRowPanel> rowlist = new List<SlotRowPanel>();
                    rowlist.AddRange(__instance.slots);
                    rowlist.Add(newRow);
                    __instance.slots = rowlist.ToArray();
                }
            }
            //Overheal fix
            [HarmonyPatch(typeof(Bonus), "OnTriggerEnter"), HarmonyPrefix]
            public static bool FixOverheal(Bonus __instance, Collider other)
            {
                // While enabled, Bonus.OnTriggerEnter is fully replaced. Only the player triggers
                // it, and only once per orb through activated.
                if (tcenabled)
                {
                    if (other.gameObject.CompareTag("Player") && !__instance.activated)
                    {
                        // A non-ghost orb counts as a secret, adding style points and the stat. A
                        // ghost orb only plays its effect, with a flash in the tutorial. Both are
                        // destroyed.
                        if (!__instance.ghost)
                        {
                            __instance.activated = true;
                            MonoSingleton<TimeController>.Instance.ParryFlash();
                            UnityEngine.Object.Instantiate<GameObject>(__instance.breakEffect, __instance.transform.position, Quaternion.identity);
                            MonoSingleton<StyleHUD>.Instance.AddPoints(0, "ultrakill.secret", null, null, -1, "", "");
                            MonoSingleton<StatsManager>.Instance.secrets++;
                            MonoSingleton<StatsManager>.Instance.SecretFound(__instance.secretNumber);
                            UnityEngine.Object.Destroy(__instance.gameObject);
                        }
                        else
                        {
                            if (__instance.tutorial)
                            {
                                MonoSingleton<TimeController>.Instance.ParryFlash();
                            }
                            UnityEngine.Object.Instantiate<GameObject>(__instance.breakEffect, __instance.transform.position, Quaternion.identity);
                            UnityEngine.Object.Destroy(__instance.gameObject);
                        }
                        // For an FPS player, a supercharge sets hp to exactly 140 and marks
                        // overhealed. The platformer player gets two extra hits instead. The popup
                        // shows only until the "hideSuperChargePopup" preference is set.
                        if (__instance.superCharge)
                        {
                            if (MonoSingleton<PlayerTracker>.Instance.playerType == PlayerType.FPS)
                            {
                                overhealed = true;
                                MonoSingleton<NewMovement>.Instance.hp = 140;
                            }
                            else
                            {
                                MonoSingleton<PlatformerMovement>.Instance.AddExtraHit(2);
                            }
                            if (!MonoSingleton<PrefsManager>.Instance.GetBool("hideSuperChargePopup", false))
                            {
                                MonoSingleton<PrefsManager>.Instance.SetBool("hideSuperChargePopup", true);
                                MonoSingleton<HudMessageReceiver>.Instance.SendHudMessage("<color=red>RED SOUL ORBS</color> give <color=green>200 HEALTH</color>. \nOverheal cannot be regained with blood.", "", "", 1, false);
                            }
                        }
                        else if (MonoSingleton<PlayerTracker>.Instance.playerType == PlayerType.Platformer)
                        {
                            MonoSingleton<PlatformerMovement>.Instance.AddExtraHit(1);
                        }
                    }
                    // Skips the original for any collider while enabled, so touches by non-players
                    // do nothing.
                    return false;
                }
                else
                {
                    return true;
                }
            }

            [HarmonyPatch(typeof(IntroText), "Start"), HarmonyPostfix]
            public static void FixIntroText(IntroText __instance)
            {
                // Only the tutorial's "Page 2" text is swapped, using the text of a
                // TextMeshProUGUI in a bundle prefab.
                if (SceneHelper.CurrentScene == "Tutorial" && __instance.transform.name == "Page 2")
                {
                    if (tcenabled)
                    {
                        __instance.fullString = FetchFromBundle<GameObject>("page 2 alternate.prefab", true).GetComponent<TextMeshProUGUI>().text;
                    }
                }
            }
            [HarmonyPatch(typeof(Projectile), "Collided"), HarmonyPrefix]
            public static bool SwordBreaksGutterShield(Projectile __instance, Collider other)
            {
                // Fully replaces Projectile.Collided for projectiles tagged by this mod. An
                // inactive one ignores all contacts.
                if (__instance.GetComponent<PlayableStreetcleanerPatchID>())
                {
                    if (!__instance.active)
                    {
                        return false;
                    }
                    // A hostile tagged projectile touching the player snaps to the player's x and
                    // z, stops, and rechecks the hit 0.05 seconds later. The platformer player
                    // explodes instead. The projectile then explodes or shows its effect and is
                    // destroyed.
                    if (!__instance.friendly && !__instance.hittingPlayer && other.gameObject.CompareTag("Player"))
                    {
                        if (!__instance.target.isPlayer || !(MonoSingleton<PlayerTracker>.Instance.playerType == PlayerType.Platformer))
                        {
                            if (__instance.spreaded)
                            {
                                ProjectileSpread spread = __instance.GetComponentInParent<ProjectileSpread>();
                                // A projectile in an already parried spread ignores the player.
                                if (spread != null && spread.parried)
                                {
                                    return false;
                                }
                            }
                            __instance.hittingPlayer = true;
                            __instance.rb.velocity = Vector3.zero;
                            if (__instance.keepTrail)
                            {
                                __instance.KeepTrail();
                            }
                            __instance.transform.position = new Vector3(other.transform.position.x, __instance.transform.position.y, other.transform.position.z);
                            __instance.nmov = other.gameObject.GetComponentInParent<NewMovement>();
                            __instance.Invoke("RecheckPlayerHit", 0.05f);
                        }
                        else
                        {
                            MonoSingleton<PlatformerMovement>.Instance.Explode(false);
                        }
                        if (__instance.explosive)
                        {
                            __instance.Explode();
                            return false;
                        }
                        else
                        {
                            if (__instance.keepTrail)
                            {
                                __instance.KeepTrail();
                            }
                            __instance.CreateExplosionEffect();
                            UnityEngine.Object.Destroy(__instance.gameObject);
                            return false;
                        }
                    }
                    else
                    {
                        // This branch covers everything except a coin the projectile may hit.
                        // Coins fall through to the code after it.
                        if (!__instance.canHitCoin || !other.gameObject.CompareTag("Coin"))
                        {
                            EnemyIdentifierIdentifier armorIdentifier;
                            EnemyIdentifierIdentifier bodyIdentifier;
                            // Armor (unless it belongs to the safe enemy type on a hostile shot),
                            // or a MaliciousFace body when boosted, reflects the projectile off
                            // the surface normal. alreadyDeflectedBy makes each collider deflect
                            // it once.
                            if ((other.gameObject.CompareTag("Armor") && (__instance.friendly || !other.TryGetComponent<EnemyIdentifierIdentifier>(out armorIdentifier) || !armorIdentifier.eid || armorIdentifier.eid.enemyType != __instance.safeEnemyType)) || (__instance.boosted && other.gameObject.layer == 11 && other.gameObject.CompareTag("Body") && other.TryGetComponent<EnemyIdentifierIdentifier>(out bodyIdentifier) && bodyIdentifier.eid && bodyIdentifier.eid.enemyType == EnemyType.MaliciousFace))
                            {
                                RaycastHit raycastHit;
                                if (!__instance.alreadyDeflectedBy.Contains(other) && Physics.Raycast(__instance.transform.position - __instance.transform.forward, __instance.transform.forward, out raycastHit, float.PositiveInfinity, LayerMaskDefaults.Get(LMD.EnvironmentAndBigEnemies)))
                                {
                                    __instance.transform.forward = Vector3.Reflect(__instance.transform.forward, raycastHit.normal).normalized;
                                    __instance.transform.position = raycastHit.point + __instance.transform.forward;
                                    UnityEngine.Object.Instantiate<GameObject>(MonoSingleton<DefaultReferenceManager>.Instance.ineffectiveSound, __instance.transform.position, Quaternion.identity);
                                    __instance.alreadyDeflectedBy.Add(other);
                                    return false;
                                }
                            }
                            else if (__instance.active && (other.gameObject.CompareTag("Head") || other.gameObject.CompareTag("Body") || other.gameObject.CompareTag("Limb") || other.gameObject.CompareTag("EndLimb")) && !other.gameObject.CompareTag("Armor"))
                            {
                                EnemyIdentifierIdentifier enemyIdentifierIdentifier = other.gameObject.GetComponentInParent<EnemyIdentifierIdentifier>();
                                EnemyIdentifier enemyIdentifier = null;
                                if (enemyIdentifierIdentifier != null && enemyIdentifierIdentifier.eid != null)
                                {
                                    enemyIdentifier = enemyIdentifierIdentifier.eid;
                                }
                                // Each enemy is hit once per projectile through alreadyHitEnemies.
                                // The safe enemy type and its hurt exceptions are skipped unless
                                // the projectile is friendly.
                                if (enemyIdentifier != null && ((__instance.alreadyHitEnemies.Count == 0 || !__instance.alreadyHitEnemies.Contains(enemyIdentifier)) && ((enemyIdentifier.enemyType != __instance.safeEnemyType && !EnemyIdentifier.CheckHurtException(__instance.safeEnemyType, enemyIdentifier.enemyType, __instance.target)) || __instance.friendly)))
                                {
                                    if (__instance.explosive)
                                    {
                                        __instance.Explode();
                                    }
                                    // The projectile stays inactive during the hit so re-entrant
                                    // collisions are ignored, and is reactivated at the end.
                                    __instance.active = false;
                                    bool tryForExplode = false;
                                    bool dead = enemyIdentifier.dead;
                                    if (__instance.playerBullet)
                                    {
                                        enemyIdentifier.hitter = __instance.bulletType;
                                        if (!enemyIdentifier.hitterWeapons.Contains(__instance.weaponType))
                                        {
                                            enemyIdentifier.hitterWeapons.Add(__instance.weaponType);
                                        }
                                    }
                                    else if (!__instance.friendly)
                                    {
                                        enemyIdentifier.hitter = "enemy";
                                    }
                                    else
                                    {
                                        enemyIdentifier.hitter = "projectile";
                                        tryForExplode = true;
                                    }
                                    if (__instance.boosted && !enemyIdentifier.blessed && !enemyIdentifier.dead)
                                    {
                                        MonoSingleton<StyleHUD>.Instance.AddPoints(150, "ultrakill.projectileboost", __instance.sourceWeapon, enemyIdentifier, -1, "", "");
                                    }
                                    bool canDamage = true;
                                    // For spread projectiles, the parent spread's hitEnemies list
                                    // lets the whole spread damage an enemy only once.
                                    if (__instance.spreaded)
                                    {
                                        ProjectileSpread spread = __instance.GetComponentInParent<ProjectileSpread>();
                                        if (spread != null)
                                        {
                                            if (spread.hitEnemies.Contains(enemyIdentifier))
                                            {
                                                canDamage = false;
                                            }
                                            else
                                            {
                                                spread.hitEnemies.Add(enemyIdentifier);
                                            }
                                        }
                                    }
                                    if (!__instance.explosive)
                                    {
                                        if (canDamage)
                                        {
                                            // This overwrites the hitter set above. Guttermen get
                                            // "heavypunch", Swordsmachines get "punch", and
                                            // everything else gets "scsword".
                                            if (enemyIdentifier.enemyType == EnemyType.Gutterman)
                                            {
                                                enemyIdentifier.hitter = "heavypunch";
                                            }
                                            else if (enemyIdentifier.enemyType == EnemyType.Swordsmachine)
                                            {
                                                enemyIdentifier.hitter = "punch";
                                            }
                                            else
                                            {
                                                enemyIdentifier.hitter = "scsword";
                                            }
                                            // Player bullets and friendly shots deal damage/4 with
                                            // 2500 or 10000 force. Other shots deal damage/10 with
                                            // 100 force. Damage 20 gives 5 or 2.
                                            if (__instance.playerBullet)
                                            {
                                                enemyIdentifier.DeliverDamage(other.gameObject, __instance.rb.velocity.normalized * 2500f, __instance.transform.position, __instance.damage / 4f * __instance.enemyDamageMultiplier, tryForExplode, 0f, __instance.sourceWeapon, false, false);
                                            }
                                            else if (__instance.friendly)
                                            {
                                                enemyIdentifier.DeliverDamage(other.gameObject, __instance.rb.velocity.normalized * 10000f, __instance.transform.position, __instance.damage / 4f * __instance.enemyDamageMultiplier, tryForExplode, 0f, __instance.sourceWeapon, false, false);
                                            }
                                            else
                                            {
                                                enemyIdentifier.DeliverDamage(other.gameObject, __instance.rb.velocity.normalized * 100f, __instance.transform.position, __instance.damage / 10f * __instance.enemyDamageMultiplier, tryForExplode, 0f, __instance.sourceWeapon, false, false);
                                            }
                                        }
                                        __instance.CreateExplosionEffect();
                                    }
                                    if (__instance.keepTrail)
                                    {
                                        __instance.KeepTrail();
                                    }
                                    if (!dead)
                                    {
                                        MonoSingleton<TimeController>.Instance.HitStop(0.005f);
                                    }
                                    // The projectile is destroyed unless the enemy was already
                                    // dead on a non-layer-11 collider and the shot is not boosted,
                                    // so it passes through such corpses.
                                    if (!dead || other.gameObject.layer == 11 || __instance.boosted)
                                    {
                                        UnityEngine.Object.Destroy(__instance.gameObject);
                                    }
                                    __instance.alreadyHitEnemies.Add(enemyIdentifier);
                                    __instance.active = true;
                                    return false;
                                }
                            }
                            else
                            {
                                // On layers 8 and 24, non-crate breakables break. Gore scales with
                                // damage: 10 or less gives Body, 30 or less gives Limb, otherwise
                                // Head. Damage 25 gives Limb. The projectile then explodes or is
                                // destroyed.
                                if (!__instance.hittingPlayer && (other.gameObject.layer == 8 || other.gameObject.layer == 24) && __instance.active)
                                {
                                    Breakable breakable = other.gameObject.GetComponent<Breakable>();
                                    if (breakable != null && !breakable.crate)
                                    {
                                        breakable.Break();
                                    }
                                    Bleeder bleeder;
                                    if (other.gameObject.TryGetComponent<Bleeder>(out bleeder))
                                    {
                                        bool ignored = false;
                                        if (!__instance.friendly && !__instance.playerBullet && bleeder.ignoreTypes.Length != 0)
                                        {
                                            EnemyType[] ignoreTypes = bleeder.ignoreTypes;
                                            for (int i = 0; i < ignoreTypes.Length; i++)
                                            {
                                                if (ignoreTypes[i] == __instance.safeEnemyType)
                                                {
                                                    ignored = true;
                                                    break;
                                                }
                                            }
                                        }
                                        if (!ignored)
                                        {
                                            if (__instance.damage <= 10f)
                                            {
                                                bleeder.GetHit(__instance.transform.position, GoreType.Body, false);
                                            }
                                            else if (__instance.damage <= 30f)
                                            {
                                                bleeder.GetHit(__instance.transform.position, GoreType.Limb, false);
                                            }
                                            else
                                            {
                                                bleeder.GetHit(__instance.transform.position, GoreType.Head, false);
                                            }
                                        }
                                    }
                                    if (__instance.explosive)
                                    {
                                        __instance.Explode();
                                    }
                                    else
                                    {
                                        if (__instance.keepTrail)
                                        {
                                            __instance.KeepTrail();
                                        }
                                        __instance.CreateExplosionEffect();
                                        UnityEngine.Object.Destroy(__instance.gameObject);
                                    }
                                    __instance.active = false;
                                }
                                // Layer-0 objects with a Rigidbody in their parents are nudged
                                // 1000 along the projectile's heading.
                                if (other.gameObject.layer == 0)
                                {
                                    Rigidbody body = other.GetComponentInParent<Rigidbody>();
                                    if (body != null)
                                    {
                                        body.AddForce(__instance.transform.forward * 1000f);
                                    }
                                }
                            }
                            // Returning here keeps non-coin hits from reaching the coin handling
                            // below.
                            return false;
                        }
                        Coin coin = other.gameObject.GetComponent<Coin>();
                        if (coin && !coin.shot)
                        {
                            // A hostile shot makes the coin reflect toward the shot's target, when
                            // one is set. A friendly shot punch-deflects it. The projectile is
                            // then consumed.
                            if (!__instance.friendly)
                            {
                                if (__instance.target != null)
                                {
                                    coin.customTarget = __instance.target;
                                }
                                coin.DelayedEnemyReflect();
                            }
                            else
                            {
                                coin.Punchflection();
                            }
                        }
                        if (__instance.explosive)
                        {
                            __instance.Explode();
                        }
                        if (__instance.keepTrail)
                        {
                            __instance.KeepTrail();
                        }
                        __instance.active = false;
                        __instance.CreateExplosionEffect();
                        UnityEngine.Object.Destroy(__instance.gameObject);
                        return false;
                    }
                }
                else
                {
                    return true;
                }
            }

            [HarmonyPatch(typeof(Punch), "ParryProjectile"), HarmonyPrefix]
            public static bool ParryChange(Punch __instance, Projectile proj)
            {
                // While enabled, Punch.ParryProjectile is fully replaced. The projectile turns
                // friendly, loses homing and doubles its speed. Tagged projectiles also gain 1.5
                // times damage, and others get the parried hit effect.
                if (tcenabled)
                {
                    proj.hittingPlayer = false;
                    proj.friendly = true;
                    proj.speed *= 2f;
                    proj.homingType = HomingType.None;
                    if (proj.GetComponent<PlayableStreetcleanerPatchID>())
                    {
                        proj.damage *= 1.5f;
                    }
                    else
                    {
                        proj.explosionEffect = __instance.parriedProjectileHitObject;
                    }
                    proj.precheckForCollisions = true;
                    Rigidbody rb = proj.GetComponent<Rigidbody>();
                    // A parried player bullet is marked boosted and turns orange on its material,
                    // trail and light.
                    if (proj.playerBullet)
                    {
                        __instance.alreadyBoostedProjectile = true;
                        proj.boosted = true;
                        proj.GetComponent<SphereCollider>().radius *= 4f; //bigger radius but also bigger detection area
                        proj.damage = 0f; // this shot must knock down only
                                          //let's add some visual effects
                        if (rb) rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
                        var color = new Color(1f, 0.35f, 0f);
                        if (proj.TryGetComponent<MeshRenderer>(out var mr) && mr.material && mr.material.HasProperty("_Color"))
                        {
                            mr.material.SetColor("_Color", color);
                        }
                        if (proj.TryGetComponent<TrailRenderer>(out var tr))
                        {
                            var colorGradient = new Gradient();
                            // The trail keeps one orange colour and fades from opaque at the head
                            // to transparent at the tail.
                            colorGradient.SetKeys(new GradientColorKey[] { new GradientColorKey(color, 0), new GradientColorKey(color, 1) },
                                                    new GradientAlphaKey[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(0, 1) });
                            tr.colorGradient = colorGradient;
                        }
                        if (proj.TryGetComponent<Light>(out var l))
                        {
                            l.color = color;
                        }
                    }

                    if (rb)
                        rb.constraints = RigidbodyConstraints.FreezeRotation;
                    // Plays the hook animation from normalized time 0.065. Player bullets get only
                    // a flash instead of the full parry.
                    __instance.anim.Play("Hook", 0, 0.065f);
                    if (!proj.playerBullet) // we don't want perfect membership to punch hook projectile
                        __instance.Parry();
                    else MonoSingleton<TimeController>.Instance.ParryFlash();

                    if (proj.explosive)
                    {
                        proj.explosive = false;
                    }
                    if (rb && rb.useGravity)
                    {
                        rb.useGravity = false;
                    }
                    Vector3 parryLookTarget = Punch.GetParryLookTarget();
                    proj.transform.LookAt(parryLookTarget);
                    // A projectile with speed 0 is sent at 250 toward the parry target. Any other
                    // speed under 100 is raised to 100, so a 30 doubled to 60 ends at 100.
                    if (proj.speed == 0f)
                    {
                        rb.velocity = (parryLookTarget - __instance.transform.position).normalized * 250f;
                    }
                    else if (proj.speed < 100f)
                    {
                        proj.speed = 100f;
                    }
                    if (proj.spreaded)
                    {
                        ProjectileSpread spread = proj.GetComponentInParent<ProjectileSpread>();
                        if (spread != null)
                        {
                            spread.ParriedProjectile();
                        }
                    }
                    // Unparenting with worldPositionStays true detaches the projectile without
                    // moving it.
                    proj.transform.SetParent(null, true);
                    return false;
                }
                else
                {
                    return true;
                }

            }
            [HarmonyPatch(typeof(V2), "Start"), HarmonyPostfix]
            public static void RemoveV2Wings(V2 __instance)
            {
                if (!tcenabled) return;
                // Collects children of the first wing trail's object whose names contain "wing".
                GameObject wings = __instance.wingTrails[0].gameObject;
                List<GameObject> gobjectList = new List<GameObject>(0);
                if (wings != null)
                {
                    foreach (Transform transform1 in wings.transform)
                    {
                        if (transform1.name.Contains("wing"))
                        {
                            gobjectList.Add(transform1.gameObject);
                        }
                    }
                }
                if (gobjectList.Count > 0)
                {
                    foreach (GameObject wing in gobjectList)
                    {
                        // Rolls a fresh t from 1 to 8 for each wing and destroys it when its name
                        // contains "wing_t" or "wing_(t-1)". With t = 3, wing_3 and wing_2 match.
                        // Which wings vanish is random for each V2.
                        int t = UnityEngine.Random.Range(1, 9);
                        if (wing.transform.name.Contains("wing_" + t.ToString())
                            || wing.transform.name.Contains("wing_" + (t - 1).ToString())
                         )//Removes wings for identification
                        {
                            Destroy(wing);
                        }
                    }
                }
                // Replaces each wing texture with a bundle texture of the same name plus ".png"
                // when the bundle has one, and keeps the original otherwise.
                for (int i = 0; i < __instance.wingTextures.Length; i++)
                {
                    Texture texcol = __instance.wingTextures[i];
                    if (FetchFromBundle<Texture>(texcol.name + ".png", true) != null)
                    {
                        __instance.wingTextures[i] = FetchFromBundle<Texture>(texcol.name + ".png", true);
                    }
                }
            }
            //Replaces V2 texture with V1 texture
            [HarmonyPatch(typeof(EnemySimplifier), "Start"), HarmonyPrefix]
            public static bool FixV1Tex(EnemySimplifier __instance)
            {
                // Fully replaces EnemySimplifier.Start for the V2 model while enabled and applies
                // the bundle's V1 material. 256 and 16777216 add layer bits 8 and 24 to lmask.
                if (__instance.transform.name == "v2_mdl" && tcenabled)
                {
                    __instance.lmask |= 256;
                    __instance.lmask |= 16777216;
                    __instance.meshrenderer = __instance.GetComponent<Renderer>();
                    __instance.meshrenderer.material = FetchFromBundle<Material>("V1Mat.mat", true);
                    __instance.currentMaterial = __instance.meshrenderer.material;
                    __instance.originalMaterial = __instance.currentMaterial;
                    __instance.matList = __instance.meshrenderer.materials;

                    if (__instance.simplifiedMaterial2 != null && __instance.matList.Length > 1)
                    {
                        __instance.originalMaterial2 = __instance.matList[1];
                    }
                    if (__instance.simplifiedMaterial3 != null && __instance.matList.Length > 2)
                    {
                        __instance.originalMaterial3 = __instance.matList[2];
                    }
                    // Using the original material for the enraged state keeps enrage from swapping
                    // the V1 look away.
                    __instance.enragedMaterial = __instance.originalMaterial;
                    __instance.materialDict = new Dictionary<EnemySimplifier.MaterialState, Material>
                    {
                        {
                            EnemySimplifier.MaterialState.Initial,
                            __instance.originalMaterial
                        },
                        {
                            EnemySimplifier.MaterialState.Simplified,
                            __instance.simplifiedMaterial
                        },
                        {
                            EnemySimplifier.MaterialState.Enraged,
                            __instance.enragedMaterial
                        },
                        {
                            EnemySimplifier.MaterialState.EnragedSimplified,
                            __instance.enragedSimplifiedMaterial
                        }
                    };
                    __instance.oman = MonoSingleton<OptionsManager>.Instance;
                    __instance.player = MonoSingleton<NewMovement>.Instance.gameObject;
                    __instance.TryRemoveSimplifier();
                    if (__instance.enemyRootTransform == null)
                    {
                        __instance.enemyRootTransform = __instance.transform;
                    }
                    __instance.hasSimplifiedMaterial = (__instance.simplifiedMaterial != null);
                    __instance.hasEnragedSimplified = (__instance.enragedSimplifiedMaterial != null);
                    __instance.UpdateColors();
                    __instance.SetOutline(true);
                    if (__instance.neverOutlineAndRemoveSimplifier)
                    {
                        MaterialPropertyBlock materialPropertyBlock = new MaterialPropertyBlock();
                        materialPropertyBlock.SetFloat("_Outline", 0f);
                        materialPropertyBlock.SetFloat("_ForceOutline", 0f);
                        __instance.meshrenderer.SetPropertyBlock(materialPropertyBlock);
                        __instance.active = false;
                        UnityEngine.Object.Destroy(__instance);
                    }
                    Debug.Log("retextured v2");
                    // The second material's texture is set to the V2's first wing texture, which
                    // may already be the bundle copy from RemoveV2Wings.
                    __instance.matList[1].mainTexture = __instance.GetComponentInParent<V2>().wingTextures[0];
                    return false;
                }
                else
                {
                    return true;
                }
            }
            //Sets bossname to V1 if is streetcleaner mod
            [HarmonyPatch(typeof(BossHealthBar), "Awake"), HarmonyPostfix]
            public static void FixV1Name(BossHealthBar __instance)
            {
                if (!tcenabled) return;
                // Only a bar named exactly "V2" is renamed.
                if (__instance.bossName == "V2")
                {
                    __instance.bossName = "FORGOTTEN PROTOTYPE";
                }
            }
            //Should fix a bug
            [HarmonyPatch(typeof(V2), "Update"), HarmonyPostfix]
            public static void FixV1Bossbar(V2 __instance)
            {
                if (!tcenabled) return;
                // Runs after each V2 update and re-enables a disabled boss bar while the V2 is
                // active.
                if (__instance.GetComponent<BossHealthBar>() && !__instance.GetComponent<BossHealthBar>().enabled && __instance.active)
                {
                    __instance.GetComponent<BossHealthBar>().enabled = true;
                }
            }
            [HarmonyPatch(typeof(BeamgunBeam), "FixedUpdate"), HarmonyPrefix]
            public static bool BeamFixedUpdatePatch(BeamgunBeam __instance)
            {
                // Skips BeamgunBeam.FixedUpdate only for beams parented directly to the camera.
                // All other beams run it unchanged.
                if (__instance.transform.parent != MonoSingleton<CameraController>.instance.transform)
                {
                    return true;
                }
                return false;
            }
            [HarmonyPatch(typeof(BeamgunBeam), "Update"), HarmonyPrefix]
            public static bool BeamUpdatePatch(BeamgunBeam __instance)
            {
                // Replaces Update only for beams tagged by this mod. A zero fakeStartPoint means
                // none is set, so the line starts at its own transform.
                if (!__instance.GetComponent<PlayableStreetcleanerPatchID>())
                    return true;
                if (__instance.fakeStartPoint != Vector3.zero)
                {
                    __instance.line.SetPosition(0, __instance.fakeStartPoint);
                }
                else
                {
                    __instance.line.SetPosition(0, __instance.line.transform.position);
                }
                Vector3 normal = __instance.transform.forward * -1;
                RaycastHit raycastHit;
                LayerMask layer = LayerMaskDefaults.Get(LMD.EnvironmentAndBigEnemies);
                // The ray mask is swapped to the player layer alone when the beam can hit the
                // player and its cooldown has expired, instead of adding to the environment mask.
                if (__instance.canHitPlayer && __instance.playerDamageCooldown <= 0)
                {
                    layer = LayerMaskDefaults.Get(LMD.Player);
                }
                if (Physics.Raycast(__instance.transform.position, __instance.transform.forward, out raycastHit, float.PositiveInfinity, layer, QueryTriggerInteraction.Ignore))
                {
                    __instance.hitPosition = raycastHit.point;
                    normal = raycastHit.normal;
                }
                else
                {
                    // A miss places the end 100 units ahead, and the hit particle faces back along
                    // the beam. This replacement only positions the line and particle; it deals no
                    // damage.
                    __instance.hitPosition = __instance.transform.position + __instance.transform.forward * 100;
                }
                __instance.line.SetPosition(1, __instance.hitPosition);
                __instance.hitParticle.transform.position = __instance.hitPosition;
                __instance.hitParticle.transform.forward = normal;
                return false;
            }
        }
    }
}
