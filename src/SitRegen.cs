using System;
using System.IO;
using System.Reflection;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SitRegen
{
    // Stamina regen bonus while sitting. The status effect's ModifyStaminaRegen hook applies for
    // exactly as long as the effect is attached.
    //
    // A multiplier above 1 is added as an offset of +(N - 1), so it stacks additively with the
    // other stamina regen modifiers; otherwise the value is multiplied.
    public class SE_SitRegen : StatusEffect
    {
        /// <summary>
        /// This is overwritten from the config in Awake.
        /// </summary>
        public static float Multiplier = 2f;

        public override void ModifyStaminaRegen(ref float staminaRegen)
        {
            if (Multiplier > 1f)
            {
                // A multiplier of N adds N - 1 to the value, so 2 turns 1.5 into 2.5 rather than
                // 3.0.
                staminaRegen += Multiplier - 1f;
            }
            else
            {
                // At exactly 1 this leaves the value unchanged. The config range keeps the value
                // at 1 or above.
                staminaRegen *= Multiplier;
            }
        }
    }

    [BepInPlugin(PluginGuid, PluginName, PluginVersion)]
    public class SitRegenPlugin : BaseUnityPlugin
    {
        public const string PluginGuid = "JalbeNia.SitRegen";
        public const string PluginName = "SitRegen";
        public const string PluginVersion = "1.0.6";

        private const string EffectObjectName = "SitRegen";

        internal static ManualLogSource Log;

        private ConfigEntry<bool> _modEnabled;
        private ConfigEntry<float> _multiplier;
        private ConfigEntry<bool> _showIcon;

        private SE_SitRegen _prototype;
        private int _effectNameHash;
        private bool _triedIcon;

        private const int IconSize = 64;

        private void Awake()
        {
            Log = Logger;

            _modEnabled = Config.Bind("General", "Enabled", true,
                "Master switch. Turn off to disable the bonus without uninstalling.");
            _multiplier = Config.Bind("General", "StaminaRegenMultiplier", 2f,
                new ConfigDescription(
                    "Stamina regeneration multiplier while sitting. 1.0 is vanilla. " +
                    "Stacks the same way the game's own stamina buffs do.",
                    new AcceptableValueRange<float>(1f, 10f)));
            _showIcon = Config.Bind("General", "ShowStatusIcon", true,
                "Show an icon in the status bar while the bonus is active.");

            // The static field is what the hook reads; it is kept in sync with the config so
            // changing the value needs no save/load cycle.
            SE_SitRegen.Multiplier = _multiplier.Value;
            _multiplier.SettingChanged += delegate { SE_SitRegen.Multiplier = _multiplier.Value; };

            CreatePrototype();

            Log.LogInfo(PluginName + " " + PluginVersion + " loaded.");
        }

        private void CreatePrototype()
        {
            _prototype = ScriptableObject.CreateInstance<SE_SitRegen>();
            // Not registered with the object database, so keep it out of scene/Inspector/asset lists.
            _prototype.hideFlags = HideFlags.HideAndDontSave;
            _prototype.name = EffectObjectName;
            _prototype.m_name = "Resting legs";
            _prototype.m_tooltip = "Sitting down. Stamina recovers faster.";
            // This pseudo-effect manages its own lifetime (attached while sitting, detached when standing).
            _prototype.m_ttl = 0f;
            // The hash is cached because Update looks the effect up and removes it by this hash
            // every frame.
            _effectNameHash = _prototype.NameHash();
            _triedIcon = false;
        }

        private void Update()
        {
            Player player = Player.m_localPlayer;
            if (player == null) return;

            SEMan seMan = player.GetSEMan();
            if (seMan == null) return;

            // Unity's == null is also true for a destroyed object. Rebuilding the prototype resets
            // _triedIcon, so the icon is loaded again.
            if (_prototype == null) CreatePrototype();

            bool wantActive = _modEnabled.Value && player.IsSitting();
            bool hasEffect = seMan.HaveStatusEffect(_effectNameHash);

            // The effect is only touched on a change between wanted and present, so a steady state
            // does no work each frame.
            if (wantActive == hasEffect) return;

            if (wantActive)
            {
                // The icon and hidden flag are settled once, on the first activation. Changing
                // ShowStatusIcon later has no effect until the prototype is rebuilt.
                LoadIconOnce();
                seMan.AddStatusEffect(_prototype, false, 0, 0f, -1);
            }
            else
            {
                // This also runs when Enabled is switched off mid-sit, so the bonus ends without
                // standing up.
                seMan.RemoveStatusEffect(_effectNameHash, true);
            }
        }

        private void LoadIconOnce()
        {
            if (_triedIcon) return;
            // Set before loading, so a failed load is not retried on every sit.
            _triedIcon = true;

            if (!_showIcon.Value)
            {
                _prototype.m_hidden = true;
                return;
            }

            Sprite sprite = LoadEmbeddedSprite("SitRegen.status_icon.rgba");
            if (sprite != null)
            {
                _prototype.m_icon = sprite;
                return;
            }

            // Embedded resource missing or corrupt: borrow the vanilla "Rested" icon.
            // If that is not loaded either, hide the effect altogether.
            StatusEffect rested = ObjectDB.instance != null ? ObjectDB.instance.GetStatusEffect(SEMan.s_statusEffectRested) : null;
            if (rested != null && rested.m_icon != null)
            {
                _prototype.m_icon = rested.m_icon;
                Log.LogWarning("Embedded icon failed to load; using the Rested icon instead.");
                return;
            }

            _prototype.m_hidden = true;
            Log.LogWarning("No icon available; hiding the status effect instead.");
        }

        // Raw 64x64 RGBA32 pixels compiled into the assembly as an embedded resource.
        private static Sprite LoadEmbeddedSprite(string resourceName)
        {
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                {
                    if (stream == null) return null;

                    byte[] buffer = new byte[stream.Length];
                    int read = 0;
                    // Read may return fewer bytes than requested, so the loop reads until the
                    // buffer is full or the stream ends.
                    while (read < buffer.Length)
                    {
                        int n = stream.Read(buffer, read, buffer.Length - read);
                        if (n <= 0) break;
                        read += n;
                    }
                    // The resource must hold exactly 64 * 64 * 4 = 16384 bytes. A short or
                    // oversized resource returns null, and the caller falls back to another icon.
                    if (read != IconSize * IconSize * 4) return null;

                    Texture2D texture = new Texture2D(IconSize, IconSize, TextureFormat.RGBA32, false);
                    texture.filterMode = FilterMode.Bilinear;
                    texture.wrapMode = TextureWrapMode.Clamp;
                    texture.hideFlags = HideFlags.HideAndDontSave;
                    texture.LoadRawTextureData(buffer);
                    texture.Apply();

                    Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, IconSize, IconSize), new Vector2(0.5f, 0.5f));
                    sprite.hideFlags = HideFlags.HideAndDontSave;
                    return sprite;
                }
            }
            catch (Exception ex)
            {
                Log.LogWarning("Failed to load embedded icon: " + ex.Message);
                return null;
            }
        }
    }
}
