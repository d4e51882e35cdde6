// The host's part: loads the plug-in as BepInEx does, then runs one frame per argument as the game does.
using System;
using System.Globalization;
using SitRegen;
using UnityEngine;

Host host = new Host();
foreach (string argument in args) Console.WriteLine(host.RunFrame(argument));

public class Host
{
    public readonly GameObject PluginObject = new GameObject();
    public readonly SitRegenPlugin Plugin;
    public readonly Player LocalPlayer = new GameObject().AddComponent<Player>();

    public Host()
    {
        Plugin = PluginObject.AddComponent<SitRegenPlugin>();
        Player.m_localPlayer = LocalPlayer;
    }

    // "sit" or "stand" seats the player or stands it up; "Section.Key=Value" sets a setting as a
    // config manager would.
    public string RunFrame(string argument)
    {
        if (argument == "sit" || argument == "stand")
        {
            LocalPlayer.m_sitting = argument == "sit";
        }
        else
        {
            int dot = argument.IndexOf('.');
            int equals = argument.IndexOf('=');
            Plugin.Config[argument.Substring(0, dot), argument.Substring(dot + 1, equals - dot - 1)].SetSerializedValue(argument.Substring(equals + 1));
        }
        PluginObject.SendMessage("Update");

        float rate = 1f;
        SEMan seMan = LocalPlayer.GetSEMan();
        seMan.ModifyStaminaRegen(ref rate);
        string line = argument + ": stamina regen " + rate.ToString(CultureInfo.InvariantCulture);
        foreach (StatusEffect effect in seMan.GetStatusEffects())
        {
            line += ", " + effect.m_name + (effect.m_hidden ? " (hidden)" : " (icon " + effect.m_icon.rect.width + "x" + effect.m_icon.rect.height + ")");
        }
        return line;
    }
}
