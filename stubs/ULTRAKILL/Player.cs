// Stand-in for ULTRAKILL's own classes (the game, a host program): the singletons, the player and the HUD, with the
// fields the mod reads or writes and the least of each method that the mod relies on. Not the game's code.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T cached;

    // The scene's one T, made on first use when the scene has none.
    public static T Instance
    {
        get
        {
            if (!cached)
                cached = FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
            return cached;
        }
    }

    public static T instance => Instance;
}

public enum PlayerType { FPS = 0, Platformer = 1 }

public class PlayerTracker : MonoSingleton<PlayerTracker>
{
    public PlayerType playerType;
}

public class NewMovement : MonoSingleton<NewMovement>
{
    public int hp = 100;
    public bool dead;
    public bool exploded;
    public float safeExplosionLaunchCooldown;
    public int rocketJumps;

    public void GetHurt(int damage, bool invincible, float scoreLossMultiplier = 1f, bool explosion = false, bool instablack = false,
        float hardDamageMultiplier = 0.35f, bool ignoreInvincibility = false)
    {
        hp -= damage;
        if (hp <= 0)
        {
            hp = 0;
            dead = true;
        }
    }

    public void LaunchFromPoint(Vector3 position, float strength, float maxDistance = 1f) { }
}

public class PlatformerMovement : MonoSingleton<PlatformerMovement>
{
    public void Burn(bool noInstaDamage) { }
    public bool exploded;
    public void AddExtraHit(int amount) { }
    public void Explode(bool ignoreInvincible) => exploded = true;
}

public class CameraController : MonoSingleton<CameraController>
{
    public Vector3 defaultPos;
    public void CameraShake(float shakeAmount) { }
}

public class TimeController : MonoSingleton<TimeController>
{
    public void ParryFlash() { }
    public void HitStop(float length) { }
}

public class HudMessageReceiver : MonoSingleton<HudMessageReceiver>
{
    public void SendHudMessage(string newmessage, string newinput = "", string newmessage2 = "", int delay = 0, bool silent = false) =>
        Debug.Log("HUD: " + newmessage);
}

public class CheatsController : MonoSingleton<CheatsController>
{
    public bool cheatsEnabled;
}

public class StyleHUD : MonoSingleton<StyleHUD>
{
    public int points;
    public List<string> styles = new List<string>();

    public void AddPoints(int points, string pointID, GameObject sourceWeapon = null, EnemyIdentifier eid = null, int count = -1,
        string prefix = "", string postfix = "")
    {
        this.points += points;
        styles.Add(pointID);
    }
}

public class StatsManager : MonoSingleton<StatsManager>
{
    public int secrets;
    public List<int> newSecrets = new List<int>();
    public void SecretFound(int i) => newSecrets.Add(i);
}

public class PrefsManager : MonoSingleton<PrefsManager>
{
    static readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
    public bool GetBool(string key, bool fallbackValue = false) => bools.TryGetValue(key, out bool value) ? value : fallbackValue;
    public void SetBool(string key, bool content) => bools[key] = content;
}

public class OptionsManager : MonoSingleton<OptionsManager> { }

public class DefaultReferenceManager : MonoSingleton<DefaultReferenceManager>
{
    public GameObject ineffectiveSound;
}

public class OptionsMenuToManager : MonoBehaviour
{
    void Start() { }
}

public class IntroText : MonoBehaviour
{
    public string fullString;
    void Start() { }
}

public static class SceneHelper
{
    public static string CurrentScene;

    public static void LoadScene(string sceneName)
    {
        CurrentScene = sceneName;
        SceneManager.LoadScene(sceneName);
    }
}

public class GameProgressMoneyAndGear { }

public static class GameProgressSaver
{
    public static string baseSavePath = "Saves";
    public static int currentSlot;
    public static string SavePath => System.IO.Path.Combine(baseSavePath, "Slot" + (currentSlot + 1));
    public static string generalProgressPath => System.IO.Path.Combine(SavePath, "generalprogress.bepis");

    public static object ReadFile(string path) => System.IO.File.Exists(path) ? new GameProgressMoneyAndGear() : null;

    public static SaveSlotMenu.SlotData GetDirectorySlotData(string path) =>
        new SaveSlotMenu.SlotData { exists = System.IO.Directory.Exists(path) };
}

public class SlotRowPanel : MonoBehaviour
{
    public int slotIndex;
    public TMPro.TMP_Text slotNumberLabel;
    public TMPro.TMP_Text stateLabel;
    public UnityEngine.UI.Button selectButton;
    public UnityEngine.UI.Button deleteButton;
}

public class SaveSlotMenu : MonoBehaviour
{
    public class SlotData
    {
        public bool exists;
    }

    public SlotRowPanel templateRow;
    public SlotRowPanel[] slots;

    void OnEnable()
    {
        if (slots != null)
            return;
        slots = new SlotRowPanel[5];
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i] = Instantiate(templateRow, templateRow.transform.parent);
            slots[i].slotIndex = i;
            slots[i].gameObject.SetActive(true);
            slots[i].slotNumberLabel.text = "Slot " + (i + 1);
        }
    }

    public void UpdateSlotState(SlotRowPanel targetPanel, SlotData data) => targetPanel.stateLabel.text = data.exists ? "IN USE" : "EMPTY";

    public void SelectSlot(int slot) => GameProgressSaver.currentSlot = slot;

    public void ClearSlot(int slot)
    {
        int current = GameProgressSaver.currentSlot;
        GameProgressSaver.currentSlot = slot;
        if (System.IO.Directory.Exists(GameProgressSaver.SavePath))
            System.IO.Directory.Delete(GameProgressSaver.SavePath, true);
        GameProgressSaver.currentSlot = current;
    }
}

namespace GameConsole
{
    public interface ICommand
    {
        string Name { get; }
        string Description { get; }
        string Command { get; }
        void Execute(Console con, string[] args);
    }

    public class Console : MonoSingleton<Console>
    {
        readonly Dictionary<string, ICommand> commands = new Dictionary<string, ICommand>();

        void Awake() { }

        public void RegisterCommand(ICommand command) => commands[command.Command] = command;

        public void ProcessInput(string text)
        {
            string[] parts = text.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return;
            if (commands.TryGetValue(parts[0], out ICommand command))
                command.Execute(this, parts[1..]);
            else
                Debug.LogWarning("Unknown command: " + parts[0]);
        }
    }
}

namespace ULTRAKILL.Cheats
{
    public static class BlindEnemies
    {
        public static bool Blind;
    }
}
