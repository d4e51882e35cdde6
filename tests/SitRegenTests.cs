/*
 * Checks the sit-regen effect in two ways: alone, by calling its ModifyStaminaRegen after setting
 * Multiplier, and end to end, by running Host frames and comparing the text lines they return.
 */
using SitRegen;
using Xunit;

// Player.m_localPlayer and SE_SitRegen.Multiplier are shared statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SitRegenTests
{
    [Fact]
    public void MultiplierAboveOneAddsItsExcessAndOneLeavesTheRate()
    {
        SE_SitRegen effect = new SE_SitRegen();
        float rate = 1.5f;
        SE_SitRegen.Multiplier = 2f;
        effect.ModifyStaminaRegen(ref rate);
        // From 1.5 at multiplier 2 the rate becomes 2.5, not 3, so the effect adds the
        // multiplier's excess of 1 rather than scaling the rate; at multiplier 1 that excess is 0
        // and the rate stays put.
        Assert.Equal(2.5f, rate);

        SE_SitRegen.Multiplier = 1f;
        effect.ModifyStaminaRegen(ref rate);
        Assert.Equal(2.5f, rate);
    }

    [Fact]
    public void SittingAttachesTheEffectAndStandingOrDisablingRemovesIt()
    {
        Host host = new Host();
        // Each frame starts from rate 1, so 2 here is 1 plus an excess of 1 under the default
        // settings.
        Assert.Equal("sit: stamina regen 2, Resting legs (icon 64x64)", host.RunFrame("sit"));
        Assert.Equal("stand: stamina regen 1", host.RunFrame("stand"));
        host.RunFrame("sit");
        Assert.Equal("General.Enabled=false: stamina regen 1", host.RunFrame("General.Enabled=false"));
    }

    [Fact]
    public void ChangedMultiplierAppliesAtOnce()
    {
        Host host = new Host();
        host.RunFrame("sit");
        // 3 is 1 plus an excess of 2, and it shows in the same frame that changes the setting.
        Assert.Equal("General.StaminaRegenMultiplier=3: stamina regen 3, Resting legs (icon 64x64)", host.RunFrame("General.StaminaRegenMultiplier=3"));
    }

    [Fact]
    public void ShowStatusIconOffHidesTheEffect()
    {
        Host host = new Host();
        host.RunFrame("General.ShowStatusIcon=false");
        Assert.Equal("sit: stamina regen 2, Resting legs (hidden)", host.RunFrame("sit"));
    }

    [Fact]
    public void WithoutLocalPlayerUpdateDoesNothing()
    {
        Host host = new Host();
        host.LocalPlayer.m_sitting = true;
        // The player is already seated, so an empty list here shows that Update skipped its work
        // for lack of a local player.
        Player.m_localPlayer = null;
        host.PluginObject.SendMessage("Update");
        Assert.Empty(host.LocalPlayer.GetSEMan().GetStatusEffects());
    }
}
