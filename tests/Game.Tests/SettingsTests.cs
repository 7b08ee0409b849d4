using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The graphics preset and dynamic lights are applied, saved and restored at the next start.
public class SettingsTests
{
    static float[] Intensities()
    {
        return new[] { Play.Find<Light>("Light1").intensity, Play.Find<Light>("Light2").intensity, Play.Find<Light>("Light3").intensity };
    }

    [Fact]
    public void AChoiceMadeInOneRunIsAppliedInTheNext()
    {
        string prefs = Play.Start();
        Assert.Equal(5, QualitySettings.GetQualityLevel());
        Play.Do("choose Graphics 0", "toggle DynamicLights");
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(new[] { 20f, 10f, 15f }, Intensities());
        Assert.False(Play.Find<Light>("Light1").gameObject.activeSelf);

        Play.Start(prefs);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(0, Play.Find<Dropdown>("Graphics").value);
        Assert.Equal(new[] { 20f, 10f, 15f }, Intensities());
        Assert.False(Play.Find<Toggle>("DynamicLights").isOn);
        Assert.False(Play.Find<Light>("Light1").gameObject.activeSelf);

        // A level with pixel lights gives the lights back their own intensities.
        Play.Do("choose Graphics 3", "toggle DynamicLights");
        Assert.Equal(new[] { 1f, 0.8f, 0.6f }, Intensities());
        Assert.True(Play.Find<Light>("Light1").gameObject.activeSelf);
    }
}
